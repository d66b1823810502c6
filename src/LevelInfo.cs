/*
 * Plain holder for a level's text strings; wintext gets a multi-line inspector box.
 */
using UnityEngine;

public class LevelInfo : MonoBehaviour
{
    public string title;
    public string desc;
    public string solutions;
    public string close;
    [TextArea]
    public string wintext;
}
