/*
 * Plain data holder for a screen corner choice and button text.
 */
using UnityEngine;
using System;

public class CheapButton : MonoBehaviour {
    public enum Corner {
        UpLeft,
        UpRight,
        DownLeft,
        DownRight
    };
    
    public Corner corner;
    public String text = "button";
}
