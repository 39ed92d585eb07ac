/*
 * Turns progress into unlocked skins. OnLevelChange and OnMoneyCost pick each rule whose nonzero
 * threshold the new value reaches, UnLock finds the skin by sceneName in the weapon or theme list,
 * and CheckOn enables it and calls NewSkin on the matching SkinSelect. A skin that is already
 * enabled is left alone and reports false, so repeated checks raise no badge.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Unlocks theme and weapon skins. A check on a locked skin enables it and raises its panel's new
/// skin badge; the callers save.
/// </summary>
public class UnLockManager : SingleMono<UnLockManager>
{
    [Serializable]
    public class UnLockStr
    {
        public string sceneName;
        [Header("武器皮肤")]
        public bool weapon;
        [Header("关卡达到(0为不按关卡)")]
        public int level;
        [Header("累计花费达到(0为不按花费)")]
        public ulong moneyCost;
    }
    public UnLockStr[] unLockStrs;

    public void OnLevelChange(int oldLevel, int newLevel)
    {
        // A level of 0 never fires; a rule with level 1 fires on every change to level 1 or above,
        // and CheckOn ignores the repeats.
        foreach (var item in unLockStrs.Where(q => q.level > 0 && newLevel >= q.level))
        {
            UnLock(item);
        }
    }

    public void OnMoneyCost(ulong moneyCostAll)
    {
        foreach (var item in unLockStrs.Where(q => q.moneyCost > 0 && moneyCostAll >= q.moneyCost))
        {
            UnLock(item);
        }
    }

    void UnLock(UnLockStr item)
    {
        if (item.weapon)
        {
            // First throws when no weapon has that sceneName.
            CheckSkinWeaponOn(SingleMono<SkinsWeapon>.Instance.skinsWeaponStrs.First(q => q.sceneName == item.sceneName));
        }
        else
        {
            CheckSkinOn(item.sceneName);
        }
    }

    public bool CheckSkinOn(string sceneName)
    {
        return CheckSkinOn(SingleMono<GameManager>.Instance.developData.skinStrs.First(q => q.sceneName == sceneName));
    }

    /// <summary>Returns whether this call unlocked the skin.</summary>
    public bool CheckSkinOn(SkinBase skin)
    {
        return CheckOn(skin, SkinSelect.InstanceSkin);
    }

    public bool CheckSkinWeaponOn(SkinBase skin)
    {
        return CheckOn(skin, SkinSelect.InstanceSkinWeapon);
    }

    bool CheckOn(SkinBase skin, SkinSelect select)
    {
        if (skin.Enable)
        {
            return false;
        }
        skin.Enable = true;
        select.NewSkin();
        return true;
    }
}
