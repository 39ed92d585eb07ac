/*
 * Common data for one selectable skin entry.
 */
using UnityEngine;
public class SkinBase
{
    public string sceneName;
    public string info;
    public bool Enable;
    public Sprite sprite;
}
