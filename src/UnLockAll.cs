/*
 * Unlocks every theme skin and weapon skin through `UnLockManager`, then saves. It sets the "All"
 * `PlayerPrefs` key so this button stays hidden from then on.
 */
using UnityEngine;

public class UnLockAll : MonoBehaviour
{
    void Awake()
    {
        
    }
    // Start is called before the first frame update
    void Start()
    {
        // The object hides itself whenever the key exists.
        if(PlayerPrefs.HasKey("All"))
        {
            gameObject.SetActive(false);
        }
    }
    public void All()
    {
        var skins = SingleMono<GameManager>.Instance.developData.skinStrs;
        foreach (var item in skins)
        {
            SingleMono<UnLockManager>.Instance.CheckSkinOn(item);
        }
        var weaponSkin = SingleMono<SkinsWeapon>.Instance.skinsWeaponStrs;
        foreach (var item in weaponSkin)
        {
            SingleMono<UnLockManager>.Instance.CheckSkinWeaponOn(item);
        }
        SingleMono<GameManager>.Instance.SaveData(true);
        PlayerPrefs.SetString("All", "A");
        // Calling `Start` again reads the key that was just set and hides the button at once.
        Start();
    }
}
