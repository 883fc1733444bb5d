/*
 * Opens the map screen under a chosen UI root and gives that screen a reference back to this
 * component. The player's weapon is removed while the map is open, and closing both map screens
 * equips it again.
 */
using UnityEngine;

public class MnNpcMapsMain : MonoBehaviour {

    public Transform UiRootTran;

    public void OpenUiMaps()
    {
        if (UiRootTran != null)
        {
            MnUIProperty UiNode = MnUIManager.UiNode.OpenUI("UI_Maps", UiRootTran);
            if (UiNode != null)
            {
                MnUI_Maps UiScript = UiNode.GetComponent<MnUI_Maps>();
                if (UiScript != null)
                {
                    UiScript.NpcMapsNode = this;
                }
            }
        }
        // The weapon is unloaded even when no UI root is set or the screen fails to open.
        MnUserControl.UserConNode.UnloadWeapon();
    }

    public void CloseUiMaps()
    {
        MnUIManager.UiNode.CloseUI("UI_MapEnter");
        MnUIManager.UiNode.CloseUI("UI_Maps");
        MnUserControl.UserConNode.EquipWeapon();
    }
}
