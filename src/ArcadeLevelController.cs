/*
 * One level button in the arcade list: it shows Prefix and EnemyLevel and, when pressed, asks the
 * scene's ArcadeController to select that level.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ArcadeLevelController : MonoBehaviour
{
    private ArcadeController Controller;
    public UILabel Label;
    public string Prefix;
    public int EnemyLevel;

    public ArcadeLevelController()
    {
        Prefix = "Level";

    }

    public virtual void OnEnable()
    {
        // The scene's ArcadeController is looked up each time the button is enabled, so OnSelect
        // has a target.
        ArcadeController found = (ArcadeController)UnityEngine.Object.FindObjectOfType(typeof(ArcadeController));
        Controller = (ArcadeController)found.GetComponent(typeof(ArcadeController));
        if (Localization.instance != null) OnLocalize(Localization.instance);
        return;
    }

    public virtual void OnLocalize(Localization loc)
    {
        string fontName = loc.Get("DlgFont");
        if (fontName != "DlgFont" && Label.font.name != fontName)
        {
            GameObject fontPrefab = (GameObject)UnityEngine.Resources.Load(Boo.Lang.Runtime.RuntimeServices.op_Addition("Fonts/", fontName));
            Label.font = (UIFont)fontPrefab.GetComponent(typeof(UIFont));
        }
        // Prefix is overwritten with its translation, which Initialize then puts on the label.
        string prefixText = loc.Get(Prefix);
        if (prefixText != Prefix)
            Prefix = prefixText;
        return;
    }

    public virtual void Initialize()
    {
        // The label reads Prefix, a space and the level; for example, EnemyLevel 4 with the
        // default prefix gives "Level 4".
        Label.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Prefix, " "), EnemyLevel);
        return;
    }

    public virtual void OnSelect()
    {
        // EnemyLevel becomes the iVal of ArcadeController.OnLevelSelect.
        Controller.SendMessage("OnLevelSelect", EnemyLevel, SendMessageOptions.DontRequireReceiver);
        return;
    }
    public new void Main()
    {
    }
}
