/*
 * Shows one boost slot. Bind either attaches boost data or clears the slot by setting the type to
 * NONE. Refresh then looks that type up in a BoostState and shows either a count or a cooldown
 * fill with "+". Bind must be called before Refresh for the slot to show anything.
 */
using UnityEngine;
using GameData = ProjectN.GameData;
using ProjectN.State.SubState;

namespace ProjectN.Window.Component
{
    public class InboostItem : MonoBehaviour
    {
        public GameData.BoostData.BoostInfo info;
        [HideInInspector]
        public Consts.ITEM_TYPE type;

        // OUIButton와 Sprite를 함께 넣어놨지만
        // 사실상 OUIButton에 Normal 상대 색상만 지정하고
        // Mask의 비율만 바꾸어 Hover나 Pressed 상태를 구현함 
        public OUIButton button;
        public UISprite mask;

        public UILabel countLbl;
        public UISprite count;

        public void Bind(GameData.BoostData.BoostInfo boost)
        {
            if(boost == null)
            {
                info = null;
                // NONE marks an empty slot; Refresh returns early on it and leaves the slot
                // unchanged.
                type = Consts.ITEM_TYPE.NONE;
                OOO.Enable(this.button, false);
                OOO.Active(this.mask, false);
                OOO.Active(this.count, false);
            }
            else
            {
                info = boost;
                type = boost.type;
                OOO.Enable(this.button, true);
                OOO.Active(this.mask, true);
                OOO.Active(this.count, true);
                OOO.Set(this.button, boost.image);
                OOO.Set(this.mask, boost.image);
            }
        }

        public void Refresh(BoostState state)
        {
            if(type == Consts.ITEM_TYPE.NONE)
                return;

            var item = state.GetBoost(type);
            // If the state has no entry for this type, the slot keeps its previous display.
            if(item == null)
                return;

            var value = item.value;
            var remainTimeSeconds = item.remainTimeSeconds;

            // A value of 0 with no time remaining is shown as 1. So val is 0 only while a cooldown
            // is still running: value 0 with remain 0 gives 1, and value 0 with remain 30 gives 0.
            int val = (value == 0 && remainTimeSeconds == 0 ? 1 : value);

            if(val == 0)
            {
                // The float cast avoids integer division. For example, 30 seconds remaining of a
                // 120-second cooldown fills 0.25 of the mask.
                OOO.Fill(mask, (float) remainTimeSeconds / item.cooltimeSeconds);
                OOO.Set(countLbl, "+");
                OOO.Color(countLbl, 228, 1, 60);
            }
            else
            {
                // Clearing the fill removes any leftover cooldown overlay once a count is
                // available.
                OOO.Fill(mask, 0f);
                OOO.Set(countLbl, val);
                OOO.Color(countLbl, 125, 50, 13);
            }
        }
    }
}
