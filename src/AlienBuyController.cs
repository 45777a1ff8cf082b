/*
 * Drives a shop screen where an item and a character are picked and a character is bought with
 * coins. The selection handlers write the choice into the static Game fields (SelectedItemIndex,
 * P1Index, Manager.P1), and OnBuyCharacter later reads those fields to charge the item price and
 * unlock characters. OnItemSelect needs loc to be set already by OnLocalize, which OnEnable runs
 * when a Localization instance exists. Purchases are saved through SecurePrefs and ArrayPrefs, and
 * selections and purchases are reported to the Game.Manager object by SendMessage.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class AlienBuyController : MonoBehaviour
{
    public UILabel Name;
    public UILabel Price;
    public UILabel Desc;
    public UILabel Coins;
    public UISprite Pic;
    /// <summary>
    /// Last locale passed to OnLocalize, read by OnItemSelect for item names and descriptions.
    /// </summary>
    private Localization loc;
    public GameObject character3dHolder;
    /// <summary>
    /// The portrait instance currently spawned, replaced on each character selection with an index
    /// above zero.
    /// </summary>
    public GameObject character3dPortrait;
    public GameObject BuyButton;


    public virtual void Start()
    {
        // Opens on fixed default selections: item 15 and character 6.
        OnItemSelect(15);
        OnCharacterSelect(6);
        return;
    }

    public virtual void OnEnable()
    {
        if (Localization.instance != null) OnLocalize(Localization.instance);
        // The picture sprite is visible only while item 30 is selected, matching what OnItemSelect
        // does.
        if (Game.SelectedItemIndex != 30) Pic.gameObject.SetActive(false);
        else Pic.gameObject.SetActive(true);
        return;
    }

    public virtual void OnLocalize(Localization locale)
    {
        // A null locale keeps the previous one, so loc must already have been set once before this
        // is called with null.
        if (locale) loc = locale;
        string fontName = loc.Get("DlgFont");
        // When the lookup returns the key unchanged the locale has no font of its own and the
        // current fonts stay; the name check skips reloading the font already in use.
        if (fontName != "DlgFont" && Name.font.name != fontName)
        {
            // Fonts are prefabs under Resources/Fonts, and their UIFont component is shared by all
            // four labels.
            GameObject font = (GameObject)UnityEngine.Resources.Load(Boo.Lang.Runtime.RuntimeServices.op_Addition("Fonts/", fontName));
            Name.font = (UIFont)font.GetComponent(typeof(UIFont));
            Price.font = (UIFont)font.GetComponent(typeof(UIFont));
            Desc.font = (UIFont)font.GetComponent(typeof(UIFont));
            Coins.font = (UIFont)font.GetComponent(typeof(UIFont));
        }
        return;
    }

    public virtual void Update()
    {
        // Refreshed every frame so the shown balance follows any purchase.
        Coins.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(Game.Coins, string.Empty);
        return;
    }

    public virtual void OnItemSelect(int iVal)
    {
        Game.SelectedItemIndex = iVal;
        ItemEntry itemEntry = Item.Manager.Items[iVal];
        string itemName = loc.Get(itemEntry.Name);
        if (itemName != Name.text)
            Name.text = itemName;

        // The description key is the item name followed by " Item Desc".
        string itemDesc = loc.Get(Boo.Lang.Runtime.RuntimeServices.op_Addition(itemEntry.Name, " Item Desc"));
        if (itemDesc != Desc.text)
            Desc.text = itemDesc;
        Price.text = itemEntry.Price.ToString();
        // Only item 30 shows a portrait sprite named after the item, and it can reveal the buy
        // button as soon as one character is still locked; if every character is unlocked, the
        // button is left as it was.
        if (iVal == 30)
        {
            Pic.spriteName = Boo.Lang.Runtime.RuntimeServices.op_Addition(itemEntry.Name, " Portrait");
            Pic.gameObject.SetActive(true);
            int index = 0;
            CharacterSheet[] characters = Character.Manager.Characters;
            for (int length = characters.Length; index < length; ++index)
                if (characters[index].Unlocked == false)
                {
                    BuyButton.SetActive(true);
                    break;
                }

        }
        else
            Pic.gameObject.SetActive(false);
        // Reported as "Alien Shop_selected_" plus the item name; DontRequireReceiver keeps this
        // silent when nothing handles Report.
        Game.Manager.gameObject.SendMessage("Report", Boo.Lang.Runtime.RuntimeServices.op_Addition("Alien Shop_selected_", itemEntry.Name), SendMessageOptions.DontRequireReceiver);
    }

    public virtual void OnCharacterSelect(int iVal)
    {
        // Index 0 is still stored as P1 here but gets no portrait or sound, and it later makes
        // OnBuyCharacter unlock every character.
        Game.P1Index = iVal;
        Game.Manager.P1 = Character.Manager.Characters[Game.P1Index];
        // The old portrait is destroyed before a new one may be spawned, so at most one hangs
        // under character3dHolder.
        if (character3dPortrait) UnityEngine.Object.Destroy(character3dPortrait);
        if (iVal > 0)
        {
            // The callout clip and the portrait prefab are both found by the character's Name,
            // under "Audio/Callouts/" and "CharacterPortrait/" with a " Portrait" suffix; a
            // missing clip is just skipped.
            AudioClip audioClip = (AudioClip)UnityEngine.Resources.Load(Boo.Lang.Runtime.RuntimeServices.op_Addition("Audio/Callouts/", Game.Manager.P1.Name));
            if (audioClip) Audio.PlaySound(audioClip, false);
            GameObject original = (GameObject)Resources.Load(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("CharacterPortrait/", Game.Manager.P1.Name), " Portrait"), typeof(GameObject));
            character3dPortrait = (GameObject)UnityEngine.Object.Instantiate(original);
            character3dPortrait.transform.parent = character3dHolder.transform;
            character3dPortrait.transform.localPosition = Vector3.zero;
            // The buy button shows only for a locked character.
            BuyButton.SetActive(!Character.Manager.Characters[Game.P1Index].Unlocked);
        }
    }

    public virtual void OnBuyCharacter()
    {
        // The price comes from the selected item, not the character; for example, 500 coins and a
        // price of 300 leave 200, which is saved at once under "Coins".
        if (Game.Coins >= Item.Manager.Items[Game.SelectedItemIndex].Price)
        {
            Game.Coins -= Item.Manager.Items[Game.SelectedItemIndex].Price;
            SecurePrefs.SetInt("Coins", Game.Coins);
            float[] floatArray = null;
            // Index 0 buys every character at once; any other index unlocks just that one.
            if (Game.P1Index == 0)
            {
                foreach (CharacterSheet characterSheet in Character.Manager.Characters)
                {
                    characterSheet.Unlocked = true;
                    // Saved layout per character: slots 0 to 6 hold Health, Attack, Defense,
                    // Throw, AttackExp, DefenseExp and ThrowExp, slot 7 holds Level, slot 8 the
                    // constant 1 and slot 9 ArcadeLevel, stored under the name plus
                    // "CharacterSheet".
                    floatArray = new float[10];
                    floatArray[7] = characterSheet.Level;
                    floatArray[0] = characterSheet.Health;
                    floatArray[1] = characterSheet.Attack;
                    floatArray[2] = characterSheet.Defense;
                    floatArray[3] = characterSheet.Throw;
                    floatArray[4] = characterSheet.AttackExp;
                    floatArray[5] = characterSheet.DefenseExp;
                    floatArray[6] = characterSheet.ThrowExp;
                    floatArray[8] = 1f;
                    floatArray[9] = characterSheet.ArcadeLevel;
                    ArrayPrefs.SetFloatArray(Boo.Lang.Runtime.RuntimeServices.op_Addition(characterSheet.Name, "CharacterSheet"), floatArray);
                    // Runs for each character but always reflects the selected index 0, which is
                    // now unlocked, so the button ends up hidden.
                    BuyButton.SetActive(!Character.Manager.Characters[Game.P1Index].Unlocked);
                }
            }
            else
            {
                Character.Manager.Characters[Game.P1Index].Unlocked = true;
                CharacterSheet characterSheet = Character.Manager.Characters[Game.P1Index];
                floatArray = new float[10];
                floatArray[7] = characterSheet.Level;
                floatArray[0] = characterSheet.Health;
                floatArray[1] = characterSheet.Attack;
                floatArray[2] = characterSheet.Defense;
                floatArray[3] = characterSheet.Throw;
                floatArray[4] = characterSheet.AttackExp;
                floatArray[5] = characterSheet.DefenseExp;
                floatArray[6] = characterSheet.ThrowExp;
                floatArray[8] = 1f;
                floatArray[9] = characterSheet.ArcadeLevel;
                ArrayPrefs.SetFloatArray(Boo.Lang.Runtime.RuntimeServices.op_Addition(characterSheet.Name, "CharacterSheet"), floatArray);
                // Character 6 sends one extra unlock report after being unlocked.
                if (Game.P1Index == 6)
                {
                    Debug.Log("Unity : UnlockCannonbolt");
                    ((Component)Game.Manager).gameObject.SendMessage("Report", "UnlockCannonbolt", SendMessageOptions.DontRequireReceiver);
                }
                BuyButton.SetActive(!Character.Manager.Characters[Game.P1Index].Unlocked);
            }
            ((Component)Game.Manager).gameObject.SendMessage("Report", Boo.Lang.Runtime.RuntimeServices.op_Addition("Alien Shop_purchased_", Item.Manager.Items[Game.SelectedItemIndex].Name), SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            // With too few coins nothing is deducted; instead the object tagged "ShopControl", if
            // found, gets OnNotice with this controller's GameObject.
            GameObject gameObject = GameObject.FindWithTag("ShopControl");
            if ((bool)(UnityEngine.Object)gameObject)
                gameObject.SendMessage("OnNotice", ((Component)this).gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
    public new void Main()
    {
    }
}
