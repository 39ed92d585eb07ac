/*
 * Weapon skins and the switch between them. `SetSkin`, by name or by entry, ignores unknown or
 * disabled skins. It then starts `Process`. After a 0.1 s real-time delay, `Process` replaces the
 * current `Player` object with a new instance of the skin's prefab in the same place in the
 * hierarchy, then records and saves the choice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
[Serializable]
public class SkinsWeaponStr : SkinBase
{
    public GameObject skinObj;

    /// <summary>
    /// Copies each field into a new entry. `sprite` and `skinObj` are Unity object references.
    /// </summary>
    public SkinsWeaponStr(SkinsWeaponStr skinsWeaponStr)
    {
        this.sceneName = skinsWeaponStr.sceneName;
        this.info = skinsWeaponStr.info;
        this.Enable = skinsWeaponStr.Enable;
        this.sprite = skinsWeaponStr.sprite;
        this.skinObj = skinsWeaponStr.skinObj;
    }
}
public class SkinsWeapon : SingleMonoDontDestroyOnLoad<SkinsWeapon>
{
    public SkinsWeaponStr[] skinsWeaponStrs;


    public void SetSkin(string curSkinWeapon)
    {
        // The skin is looked up by `sceneName`. The first match wins.
        var sw = skinsWeaponStrs.FirstOrDefault(q => q.sceneName == curSkinWeapon);
        if (sw == null) return;
        SetSkin(sw);
    }
    public void SetSkin(SkinsWeaponStr s)
    {
        if (!s.Enable) return;
        StartCoroutine(Process(s));
    }

    IEnumerator Process(SkinsWeaponStr s)
    {
        yield return new WaitForSecondsRealtime(0.1f);
        GameObject pSource = SingleMono<Player>.Instance.gameObject;
        // The `Player` component is removed at once, before the new instance is created. The old
        // `GameObject` itself is destroyed later in this step.
        DestroyImmediate(SingleMono<Player>.Instance);
        GameObject ins = GameObject.Instantiate(s.skinObj);
        ins.transform.SetParent(pSource.transform.parent);
        ins.transform.position = pSource.transform.position;
        ins.transform.localScale = Vector3.one;
        // The new instance keeps the old object's parent, position and sibling order, with its
        // scale reset to one.
        ins.transform.SetSiblingIndex(pSource.transform.GetSiblingIndex());
        ins.SetActive(true);
        Destroy(pSource);
        SingleMono<GameManager>.Instance.developData.curSkinWeapon = s.sceneName;
        SingleMono<GameManager>.Instance.SaveData(true);
    }
}
