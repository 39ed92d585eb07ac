/*
 * Skin picker for either theme skins or weapon skins, chosen by `skinType`. Each picker registers
 * itself in a static field. The picker hides itself in `Awake`, so `OnEnable` rebuilds all tiles
 * each time it is opened. Each tile's button shows the skin's info. It also applies the skin, or
 * unlocks a theme skin through a rewarded ad. Unlocks are stored in `PlayerPrefs` under "skin"
 * plus the index. The horizontal scroll position maps to a skin index through `GetCurSelect`.
 * `Move` and `Sure` use that index to step through skins and to apply the selected one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TJ.DevKit;

public class SkinSelect : MonoBehaviour
{
    public enum SkinType
    {
        Skin,
        SkinWeapon
    }
    public SkinType skinType;
    public GameObject skinPrefab;
    [Space(10)]
    public Text countSkin;
    /// <summary>
    /// One static reference per skin type, assigned in `Awake`, so each picker can be reached
    /// without a scene lookup.
    /// </summary>
    public static SkinSelect InstanceSkin;
    public static SkinSelect InstanceSkinWeapon;
    ScrollRect scrollRect;
    float StepF;
    public Text unlockInfo;
    public GameObject NewSkinObj;
    public Text TxtSkinBtn;
    List<GameObject> skinIns = new List<GameObject>();
    public GameObject randomSkinOn;
    public GameObject randomSkinOff;
    public Text passWord;
    private void Awake()
    {
        switch (skinType)
        {
            case SkinType.Skin:
                InstanceSkin = this; break;
            case SkinType.SkinWeapon:
                InstanceSkinWeapon = this; break;
            default:
                break;
        }
        scrollRect = GetComponent<ScrollRect>();
        // Starting hidden means the tile-building `OnEnable` runs only when the picker is actually
        // opened.
        gameObject.SetActive(false);
    }
    // Start is called before the first frame update
    void Start()
    {
        scrollRect.horizontalNormalizedPosition = 0;
    }
    private void OnDisable()
    {
        // Resetting on close makes each opening start at the first skin.
        scrollRect.horizontalNormalizedPosition = 0;
    }
    private void OnEnable()
    {
        NewSkinObj.SetActive(false);
        TxtSkinBtn.text = "主题";
        // Both skin lists are cast to `SkinBase` so one loop can build tiles for either type.
        var skins = skinType == SkinType.Skin ?
            SingleMono<GameManager>.Instance.skinStrs_.Select(q => (SkinBase)q).ToArray() :
            SingleMono<SkinsWeapon>.Instance.skinsWeaponStrs.Select(q => (SkinBase)q).ToArray();

        // Tiles from the last opening are destroyed first so the grid does not grow on each open.
        foreach (var item in skinIns)
        {
            Destroy(item);
        }
        skinIns.Clear();

        int skinsCount = 0;
        for (int i = 0; i < skins.Length; i++)
        {

            if (i == 0)
            {
                unlockInfo.text = skins[i].info;
            }
            GameObject tile = GameObject.Instantiate(skinPrefab);
            tile.SetActive(true);
            // Clones go under the template's own parent, which is presumably the scroll content.
            // The template stays as a hidden-or-visible source.
            tile.transform.SetParent(skinPrefab.transform.parent);
            // The loop variable i is shared by all closures in a for loop, so index holds a
            // per-tile copy.
            int index = i;
            {
                Button btn = tile.transform.Find("Button").GetComponent<Button>();
                Text btnText = tile.transform.Find("Button/Text").GetComponent<Text>();
                Image image = tile.transform.Find("Image").GetComponent<Image>();
                image.sprite = skins[i].sprite;
                var skinInfo = skins[i].info;
                btn.onClick.AddListener(() =>
                {
                    unlockInfo.text = skinInfo;
                });

                tile.transform.localScale = Vector3.one;
                skinIns.Add(tile);
                // Disabled skins get a non-clickable button whose label shows the skin's info
                // text.
                if (!skins[i].Enable)
                {
                    btn.interactable = false;
                    btnText.text = skins[i].info;

                }
                else
                {
                    skinsCount++;
                    // The skin matching `curSkin` is marked as in use and cannot be clicked. This
                    // check compares against `curSkin` even for the weapon picker.
                    if (SingleMono<GameManager>.Instance.developData.curSkin == skins[i].sceneName)
                    {
                        btn.interactable = false;
                        btnText.text = "使用中";

                    }
                    else
                    {
                        btn.interactable = true;
                        // Index 0 counts as unlocked without a saved flag. Any other index is
                        // unlocked only when its `PlayerPrefs` flag is 1.
                        if (PlayerPrefs.GetInt("skin" + index, 0) == 1 || index == 0)
                        {
                            btnText.text = "使用";
                        }
                        else if (PlayerPrefs.GetInt("skin" + index, 0) == 0)
                        {
                            btnText.text = "免费解锁";
                        }
                        btn.onClick.AddListener(() =>
                        {
                            // For theme skins, the flag is read again on click. An unlocked skin
                            // is applied at once and the picker closes.
                            if (skinType == SkinType.Skin)
                            {
                                if (PlayerPrefs.GetInt("skin" + index, 0) == 1 || index == 0)
                                {
                                    GameManager gameMgr = SingleMono<GameManager>.Instance;
                                    GameManager.SkinStr s = gameMgr.skinStrs_[index];
                                    if (s.Enable)
                                    {
                                        gameMgr.SetSkin(s);
                                        gameObject.SetActive(false);
                                    }
                                }
                                else if (PlayerPrefs.GetInt("skin" + index, 0) == 0)
                                {
                                    // A locked theme skin shows a rewarded ad. Each of the three
                                    // outcome callbacks sets the unlock flag, applies the skin if
                                    // it is enabled, and closes the picker.
                                    var p = new TJAds.Param();
                                    p.cbi.Add(TJ.DevKit.EventType.发放奖励, () =>
                                    {
                                        PlayerPrefs.SetInt("skin" + index, 1);
                                        GameManager gameMgr = SingleMono<GameManager>.Instance;
                                        GameManager.SkinStr s = gameMgr.skinStrs_[index];
                                        if (s.Enable)
                                        {
                                            gameMgr.SetSkin(s);
                                            gameObject.SetActive(false);
                                        }
                                    });

                                    p.cbi.Add(TJ.DevKit.EventType.没有广告, () =>
                                    {
                                        PlayerPrefs.SetInt("skin" + index, 1);
                                        GameManager gameMgr = SingleMono<GameManager>.Instance;
                                        GameManager.SkinStr s = gameMgr.skinStrs_[index];
                                        if (s.Enable)
                                        {
                                            gameMgr.SetSkin(s);
                                            gameObject.SetActive(false);
                                        }
                                    });

                                    p.cbi.Add(TJ.DevKit.EventType.不发奖励, () =>
                                    {
                                        PlayerPrefs.SetInt("skin" + index, 1);
                                        GameManager gameMgr = SingleMono<GameManager>.Instance;
                                        GameManager.SkinStr s = gameMgr.skinStrs_[index];
                                        if (s.Enable)
                                        {
                                            gameMgr.SetSkin(s);
                                            gameObject.SetActive(false);
                                        }
                                    });

                                    TJAds.ShowReward(p);
                                }
                            }
                            else if (skinType == SkinType.SkinWeapon)
                            {
                                // Weapon skins are applied on click with no unlock check or ad,
                                // and the picker stays open.
                                SkinsWeapon skinsWeapon = SingleMono<SkinsWeapon>.Instance;
                                skinsWeapon.SetSkin(skinsWeapon.skinsWeaponStrs[index]);
                            }
                        });

                    }
                }


            }
        }
        // The scroll distance between neighbouring tiles. For example, 5 skins give 1 / 4 = 0.25
        // per step.
        StepF = 1.0f / (skins.Length - 1);
        // Shows enabled skins out of the total, for example "3/5".
        countSkin.text = $"{skinsCount}/{skins.Length}";
        if (skinType == SkinType.Skin)
        {
            if (SingleMono<GameManager>.Instance.developData.randomSkin)
            {
                randomSkinOn.SetActive(true);
                randomSkinOff.SetActive(false);
            }
            else
            {

                randomSkinOn.SetActive(false);
                randomSkinOff.SetActive(true);
            }
        }
        // An ad is shown each time the picker opens, but only in `Game_SDKFunc` mode.
        if (SingleMono<GameManager>.Instance.programRunMode == GameManager.ProgramRunMode.Game_SDKFunc)
        {
            TJAds.ShowNormal();
        }
    }
    /// <summary>
    /// Moves a single step toward tile `i`, not straight to it. Repeated calls are needed to cover
    /// larger gaps.
    /// </summary>
    public void Move(int i)
    {
        int curSelect = GetCurSelect();
        if (i == curSelect) return;
        if (i > curSelect)
        {
            scrollRect.horizontalNormalizedPosition += StepF;
        }
        else
        {
            scrollRect.horizontalNormalizedPosition -= StepF;

        }
    }
    /// <summary>
    /// Applies the tile at the current scroll position. A disabled theme skin is ignored.
    /// </summary>
    public void Sure()
    {

        if (skinType == SkinType.Skin)
        {
            GameManager gameMgr = SingleMono<GameManager>.Instance;
            GameManager.SkinStr s = gameMgr.skinStrs_[GetCurSelect()];
            if (s.Enable)
            {
                gameMgr.SetSkin(s);
            }
        }
        else if (skinType == SkinType.SkinWeapon)
        {
            SkinsWeapon skinsWeapon = SingleMono<SkinsWeapon>.Instance;
            skinsWeapon.SetSkin(skinsWeapon.skinsWeaponStrs[GetCurSelect()]);
        }
    }
    /// <summary>
    /// Converts the normalized scroll position into a tile index. It accepts an index only within
    /// 20% of one step's fraction. For example, with 5 scrollbar steps the tolerance is 0.04, and a
    /// position of 0.5 gives v = 2, which returns 2. A position between tiles matches nothing and
    /// falls back to 0.
    /// </summary>
    private int GetCurSelect()
    {
        float steps = scrollRect.horizontalScrollbar.numberOfSteps;
        float tolerance = (1.0f / steps) * 0.2f;
        float curP = scrollRect.horizontalNormalizedPosition;
        float v = (steps - 1) * curP;
        for (int i = 0; i < scrollRect.horizontalScrollbar.numberOfSteps; i++)
        {
            if (Mathf.Abs(v - i) < tolerance)
            {
                return i;
            }
        }
        return 0;
    }



    public void NewSkin()
    {
        NewSkinObj.SetActive(true);
        TxtSkinBtn.text = string.Empty;

    }

    public void RandomSkinTrun(bool State) {

        // The random-skin flag is saved immediately.
        SingleMono<GameManager>.Instance.developData.randomSkin = State;
        SingleMono<GameManager>.Instance.SaveData(true);

    }

    public void PassWordTry()
    {
        GetComponent<CodeGiftLocal>().Input(passWord.text);
    }

}
