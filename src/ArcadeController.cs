/*
 * Runs the arcade setup screens in the order enemy, level, character and stage, with BackFunction
 * holding the handler that Escape calls at each step. Each forward step swaps panels through
 * Game.Manager.FadeToObject or StageSelector and points BackFunction at the step that undoes it,
 * and each back handler restores the previous one. Choices are written to Game.Manager.P2 and
 * P2Sub and reported to Game.Manager by SendMessage.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;


[Serializable]
public class ArcadeController : MonoBehaviour
{
    public GameObject EnemySelector;
    public GameObject LevelSelector;
    public GameObject CharacterSelector;
    public GameObject StageSelector;
    public UILabel charName;
    public UISprite charPortrait;
    public GameObject character3dHolder;
    public GameObject character3dPortrait;
    private Boo.Lang.ICallable BackFunction;

    /// <summary>
    /// Wraps an Action as a Boo ICallable; call arguments are ignored and null is returned.
    /// </summary>
    private class BackCallback : Boo.Lang.ICallable
    {
        private readonly Action action;

        public BackCallback(Action action)
        {
            this.action = action;
        }

        public object Call(object[] args)
        {
            action();
            return null;
        }
    }


    public virtual void Start()
    {
        // On the first screen, going back leaves by loading level 1.
        BackFunction = new BackCallback(OnBack);
        return;
    }

    public virtual void Update()
    {
        // Escape runs whichever back step is current.
        if (Input.GetKeyDown(KeyCode.Escape)) BackFunction.Call(new object[0]);
        return;
    }

    public virtual void OnEnable()
    {
        return;
    }

    public virtual void OnLocalize(Localization loc)
    {
        string fontName = loc.Get("DlgFont");
        // A lookup returning "DlgFont" unchanged means the locale has no font of its own.
        if (fontName != "DlgFont" && charName.font.name != fontName)
        {
            GameObject fontPrefab = (GameObject)UnityEngine.Resources.Load(Boo.Lang.Runtime.RuntimeServices.op_Addition("Fonts/", fontName));
            charName.font = (UIFont)fontPrefab.GetComponent(typeof(UIFont));
        }
        // The label shows the localized AltName of the current enemy.
        string Name = loc.Get(Game.Manager.P2.AltName);
        if (Name != charName.text)
            charName.text = Name;
    }

    public virtual void OnBack()
    {
        Game.Manager.LoadLevel(1);
    }

    public virtual void OnEnemySelect(int iVal)
    {
        Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition("Selecting ", Character.Manager.Characters[iVal].Name));
        Game.P2Index = iVal;
        Game.Manager.P2 = Character.Manager.GetCharacter(iVal);
        charPortrait.spriteName = Boo.Lang.Runtime.RuntimeServices.op_Addition(Game.Manager.P2.Name, " Portrait");
        // Localizing again here updates the name label for the enemy just picked.
        if (Localization.instance != null) OnLocalize(Localization.instance);
        Game.Manager.FadeToObject(EnemySelector, LevelSelector);
        if (character3dPortrait) UnityEngine.Object.Destroy(character3dPortrait);
        GameObject original = (GameObject)Resources.Load(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("CharacterPortrait/", Game.Manager.P2.Name), " Portrait"), typeof(GameObject));
        character3dPortrait = (GameObject)UnityEngine.Object.Instantiate(original);
        // The spawned portrait's RotateObject omnitrix object, when set, is hidden.
        if (character3dPortrait.GetComponent<RotateObject>().omnitrix != null)
            character3dPortrait.GetComponent<RotateObject>().omnitrix.SetActive(false);
        // Any earlier portrait was destroyed above, so this tagged instance is the only one under
        // the holder, placed at its origin.
        character3dPortrait.tag = "P2";
        character3dPortrait.transform.parent = character3dHolder.transform;
        character3dPortrait.transform.localPosition = Vector3.zero;
        // From the level list, going back returns to the enemy choice.
        BackFunction = new BackCallback(OnLevelBack);
        Game.Manager.gameObject.SendMessage("Report", Boo.Lang.Runtime.RuntimeServices.op_Addition("Arcade Select_enemySelected_", Game.Manager.P2.Name), SendMessageOptions.DontRequireReceiver);
    }

    public virtual void OnLevelBack()
    {
        Game.Manager.FadeToObject(LevelSelector, EnemySelector);
        BackFunction = new BackCallback(OnBack);
    }

    public virtual void OnLevelSelect(int iVal)
    {
        // The enemy is rebuilt at the chosen level, with iVal passed for both arguments, and a
        // second character is generated from the fixed array 11, 13, 14.
        Game.Manager.P2 = Game.Manager.P2.GenerateCharacter(iVal, iVal);
        Game.Manager.P2Sub = Character.Manager.GenerateCharacter(iVal, iVal, new int[] { 11, 13, 14 });
        Game.Manager.FadeToObject(LevelSelector, CharacterSelector);
        BackFunction = new BackCallback(OnCharacterBack);
        // For level 3, for example, the report reads "Arcade Select_levelSelected_3_enemy_"
        // followed by the enemy name.
        Game.Manager.gameObject.SendMessage("Report", Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Arcade Select_levelSelected_", iVal), "_enemy_"), Game.Manager.P2.Name), SendMessageOptions.DontRequireReceiver);
    }

    public virtual void OnCharacterBack()
    {
        Game.Manager.FadeToObject(CharacterSelector, LevelSelector);
        BackFunction = new BackCallback(OnLevelBack);
    }

    public virtual void OnCharacterGo()
    {
        // The stage picker opens over the character screen instead of fading it out, so going back
        // only hides it.
        StageSelector.SetActive(true);
        BackFunction = new BackCallback(OnStageBack);
    }

    public virtual void OnStageBack()
    {
        StageSelector.SetActive(false);
        BackFunction = new BackCallback(OnCharacterBack);
    }
    public new void Main()
    {
    }
}
