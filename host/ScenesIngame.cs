// Scene table entries for the level's own popups: pause, result offers, video offer, super boosters.
using System;
using UnityEngine;

public static partial class Scenes
{
    static void IngameTable()
    {
        Sizes["PopupPause.m_ButtonSoundSprites"] = 2;
        Sizes["PopupPause.m_ButtonTouchModeSprites"] = 2;
        Sizes["PopupPause.m_ButtonDragModeSprites"] = 2;
        Sizes["PopupPause.m_LabelMissions"] = 3;
        Sizes["PopupPause.m_ImageCompletedMissions"] = 3;
        Sizes["PopupPause.m_Missions"] = 3;
        Sizes["PopupPause._StateMissionReward"] = 3;
        Children["PopupPause._StateMissionReward"] = new[] { new Type[0], new[] { typeof(UnityEngine.UI.Text) } };
        // The map details' preview bullets are prefabs, kept from one level to the next.
        FieldPrefabs["PopupMapDetails.m_UIBulletPrefab"] = typeof(UnityEngine.UI.Image);
        FieldPrefabs["PopupMapDetails.m_UIBullet12Prefab"] = typeof(UnityEngine.UI.Image);
        // The fighter's explosion plays where it falls.
        ChildComponents["Fighter.m_ExplosionEffect"] = typeof(MirzaBeig.VFX.ParticleSystems);
        // The super boom the fighter drops: its class and the animator that plays its blast, whose
        // clip ends by handing it back to the pool.
        Prefabs["SuperBoom"] = new[] { typeof(SuperBoom), typeof(Animator) };
        ClipEvents["SuperBoom"] = "Deactive";
    }
}
