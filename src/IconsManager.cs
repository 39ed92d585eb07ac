/*
 * Persistent singleton holding a list of icon sprites set in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public class IconsManager : SingleMonoDontDestroyOnLoad<IconsManager>
{
    public List<Sprite> ListIcons;
}
