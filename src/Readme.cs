/*
 * Asset data: an icon, a title, sections each with heading, text and link fields, and a layout
 * flag.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Rendering;

public class Readme : ScriptableObject
{
    public Texture2D icon;
    public string title;
    public Section[] sections;
    public bool loadedLayout;
    
    [Serializable]
    public class Section 
    {
        public string heading, text, linkText, url; 
    }
}
