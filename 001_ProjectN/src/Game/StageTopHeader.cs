/*
 * Header labels show the end-value caption chosen by mode type, along with the score and the
 * remaining end value.
 */
namespace ProjectN.Game
{
    using Helper;
    using UnityEngine;

    public class StageTopHeader : MonoBehaviour
    {
        public UILabel  endValue;
        public OUILabel endValueHeader;
        public UILabel  ScoreLbl;

        public StageTopHeader()
        {
        }

        public void Init(ModeTypes type)
        {
            // Time mode gets the remaining-time caption; every other mode falls to the default
            // remaining-moves caption.
            switch (type)
            {
                default:
                    OOO.Set(endValueHeader, "남은이동");
                    break;

                case ModeTypes.Time:
                    OOO.Set(endValueHeader, "남은시간");
                    break;
            }
        }

        public void SetScore(int value)
        {
            // The score is formatted with thousands separators, for example 1234567 as
            // "1,234,567".
            OOO.Set(ScoreLbl, value.ToString("#,##0"));
        }

        public void SetEndValue(int value)
        {
            OOO.Set(endValue, value);
        }
    }
}
