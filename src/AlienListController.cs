/*
 * Shows the stats of a character picked by index. OnSelect stores the index and the character in
 * Game, then UpdatePanel copies that sheet's name, level, attack, defense, throw and health into
 * labels and picks the portrait and type sprites.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;


[Serializable]
public class AlienListController : MonoBehaviour
{
    public UILabel P1Name;
    public UILabel P1Level;
    public UILabel P1Attack;
    public UILabel P1Defense;
    public UILabel P1Break;
    public UISprite P1Image;
    public UILabel P1HP;
    public UISprite P1type;
    private CharacterSheet P1;
    public virtual void Start()
    {
        return;
    }

    public virtual void Update()
    {
        return;
    }

    public virtual void OnSelect(int iVal)
    {
        Game.P1Index = iVal;
        // Set before UpdatePanel runs, which reads it back from Game.Manager.P1.
        Game.Manager.P1 = Character.Manager.GetCharacter(iVal);
        UpdatePanel();
    }

    public virtual void UpdatePanel()
    {
        P1 = Game.Manager.P1;
        P1Name.text = P1.Name;
        P1Level.text = P1.Level.ToString();
        P1Attack.text = P1.Attack.ToString();
        P1Defense.text = P1.Defense.ToString();
        // The Break label shows the Throw stat.
        P1Break.text = P1.Throw.ToString();
        P1HP.text = P1.Health.ToString();
        P1Image.spriteName = Boo.Lang.Runtime.RuntimeServices.op_Addition(P1.Name, " Portrait");
        // Only Power, Defense and Speed change the type sprite; any other type leaves the previous
        // sprite in place.
        if (P1.Type == CharacterType.Power)
            P1type.spriteName = "Alien type_Power";
        if (P1.Type == CharacterType.Defense)
            P1type.spriteName = "Alien type_Defense";
        if (P1.Type == CharacterType.Speed)
            P1type.spriteName = "Alien type_Speed";
    }

    public new void Main()
    {
    }
}
