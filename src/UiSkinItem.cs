/*
 * Drives one cell of the skin picker grid. Start wires the click and loads a preview sprite from a
 * Resources prefab named by the skin id, and Init stores the owning UiSkinPanel and draws the cell
 * against the current skin. A click passes the id to the panel's SkinState and spawns the player
 * with that skin. RefreshItem clears the cell, then shows it as in use, owned or locked, and adds
 * a coloured selection frame when the selected id is owned.
 */
using SoulEngine;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MimeZa;

public class UiSkinItem : MonoBehaviour
{
    /// <summary>
    /// The id must be set before Start runs, because Start loads the sprite from "Prefabs/UiSkins/"
    /// plus this id and reads the Image on that prefab.
    /// </summary>
    [HideInInspector]public int id;
    [HideInInspector] public UiSkinPanel skinPanel;

    Button Btn_Bg;
    GameObject Defalut1;
    GameObject Defalut2;

    Image Select;
    GameObject Obj_using;
    Image Img_skin;

    void Awake() {
        Btn_Bg = transform.GetChildByName("Btn_Bg").GetComponent<Button>();
        Img_skin = transform.GetChildByName("Img_skin").GetComponent<Image>();
        Defalut1 = transform.Find("Btn_Bg/Defalut1").gameObject;
        Defalut2 = transform.GetChildByName("Btn_Bg/Defalut2").gameObject;
        Select = transform.GetChildByName("Btn_Bg/Select").GetComponent<Image>();
        Obj_using = transform.GetChildByName("Obj_using").gameObject;
    }

    void Start()
    {
        Btn_Bg.onClick.RemoveAllListeners();
        Btn_Bg.onClick.AddListener(SwitchSkin_Click);
        var res = Resources.Load<GameObject>("Prefabs/UiSkins/" + id);
        Img_skin.sprite = res.GetComponent<Image>().sprite;
        Img_skin.SetNativeSize();
    }

    public void Init(UiSkinPanel _skinPanel) {
        skinPanel = _skinPanel;
        RefreshItem(CrowdDataMgr.UserData.CurSkin);
    }

    void SwitchSkin_Click()
    {
        skinPanel.SkinState(id);
        GameManager.Instance.SpawnPlayer(id);
    }

    public void RefreshItem(int selectId) {
        // Every child of the background is hidden first, so exactly one background state shows
        // after the branches below.
        Btn_Bg.gameObject.HideAllChild();
        Obj_using.SetActive(false);
        Img_skin.color = Color.white;
        if (CrowdDataMgr.UserData.CurSkin == id)
        {
            Defalut1.SetActive(true);
            Obj_using.SetActive(true);
        }
        else if(CrowdDataMgr.UserData.IsGetSkin(id))
        {
            Defalut1.SetActive(true);
        }
        else
        {
            Defalut2.SetActive(true);
            // A skin that is not owned gets the Defalut2 background and a dark grey tint on its
            // preview.
            Img_skin.color = new Color(0.3137f, 0.3137f, 0.3137f, 1);
        }
        // The frame shows only when this cell is the selected id and the skin is owned. Its colour
        // comes from the third entry of this id's SkinConfig row, converted by ConvertToColor.
        if (id == selectId && CrowdDataMgr.UserData.IsGetSkin(id))
        {
            Select.color = ConfigMgr.SkinConfig[id.ToString()][2].ConvertToColor();
            Select.gameObject.SetActive(true);
        }
    }
}
