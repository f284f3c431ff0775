// The scene table's entries for the skill and card popups: their rows, icons and sprites.
using System;
using UnityEngine;

public static partial class Scenes
{
    static void SkillsTable()
    {
        // The skill popup: one content parent inside each tab's panel, a row prefab, and the icons
        // of the skills the code reads (five levels each): main ships 1-5, sub ships 1-4, cores 1-3.
        Sizes["PopupUpgradeSkill._ParentContents"] = 3;
        InsideEach["PopupUpgradeSkill._ParentContents"] = new[] { "m_PanelMainShip", "m_PanelSubShip", "m_PanelPowerCore" };
        Sizes["PopupUpgradeSkill.MainShipSprite"] = 5;
        Sizes["PopupUpgradeSkill.SubShipSprite"] = 5;
        Sizes["PopupUpgradeSkill.CorePowerSprite"] = 5;
        Sizes["PopupUpgradeSkill.m_TitleButtonSprites"] = 2;
        FieldPrefabs["PopupUpgradeSkill._ChildClone"] = typeof(SkillItem);
        int[] skills = { 1, 2, 3, 13, 15, 4, 5, 6, 14, 16, 17, 18 };
        PopupUpgradeSkill.Icon[] icons = new PopupUpgradeSkill.Icon[skills.Length];
        for (int i = 0; i < icons.Length; i++)
        {
            icons[i] = new PopupUpgradeSkill.Icon { id = skills[i], m_PartType = i < 5 ? PartType.MAIN : i < 9 ? PartType.SUB : PartType.COREPOWER, _ImageIcons = Sprites(5) };
        }
        Values["PopupUpgradeSkill._Icons"] = icons;
        // A skill row: five level marks, two gold prices and their hints.
        Children["SkillItem._LevelUpgradeLayout"] = new[] { new Type[0], new Type[0], new Type[0], new Type[0], new Type[0] };
        Sizes["SkillItem._txtGoldPrices"] = 2;
        Sizes["SkillItem._HelperGold"] = 2;
        // Main ship 1's special shot, the volley its skill fires.
        Prefabs["Bullet_9"] = new[] { typeof(Bullet) };

        // The card popup: six rows in the scene, six more copied from the row prefab, three
        // pictures for each of the twelve cards and a badge for each VIP rank.
        FieldPrefabs["PopupCard._PrefabElement"] = typeof(CardElement);
        Type[] row = { typeof(RectTransform), typeof(CardElement) };
        Children["PopupCard._ContentParent"] = new[] { row, row, row, row, row, row };
        Sizes["PopupCard.SpriteVip"] = 10;
        PopupCard.CardIconSetting[] cards = new PopupCard.CardIconSetting[12];
        for (int i = 0; i < cards.Length; i++)
        {
            cards[i] = new PopupCard.CardIconSetting { id = i + 1, SpriteCard = Sprites(3) };
        }
        Values["PopupCard._CardIconSetting"] = cards;
        foreach (string field in new[] { "m_ImageCards", "m_ImageVips", "m_LabelValues", "m_LabelStars", "m_LabelPrices", "m_ButtonBuys", "m_UnlockedMarks" })
        {
            Sizes["CardElement." + field] = 3;
        }
    }

    static Sprite[] Sprites(int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = new Sprite();
        }
        return sprites;
    }
}
