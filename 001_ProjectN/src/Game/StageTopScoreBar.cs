/*
 * A score gauge carries three star markers. InitUI places the markers along the slider and turns
 * them off. UpdateUI sets the fill and lights each star once, with its sound, when the score first
 * reaches that star's threshold. The scale tops out at 110% of the third threshold, so the last
 * star sits short of the gauge's end. InitUI must precede UpdateUI to reset the lit flags.
 */
namespace ProjectN.Game
{
    using Helper;
    using UnityEngine;

    public class StageTopScoreBar : MonoBehaviour
    {
        private const string starOn = "gauge_staron";
        private const string starOff = "gauge_staroff";

        public UISlider   ScoreSlider;
        public UISprite   StarA;
        public UISprite   StarB;
        public UISprite   StarC;

        /// <summary>
        /// Latches that keep each star's sprite change and sound to one time per InitUI.
        /// </summary>
        protected bool isGainStarA;
        protected bool isGainStarB;
        protected bool isGainStarC;

        public StageTopScoreBar()
        {
        }

        public void InitUI(int a, int b, int c)
        {
            int width = ScoreSlider.foregroundWidget.width;
            
            // With c=3000 the scale max is 3300, so on a 300-wide bar star C sits at about 272.7
            // and a threshold of 1000 sits at about 90.9.
            int max = (int)(c * 1.1f);
            OOO.Position(this.StarA, a / (float)max * width, -8.0f, 0.0f);
            OOO.Position(this.StarB, b / (float)max * width, -8.0f, 0.0f);
            OOO.Position(this.StarC, c / (float)max * width, -8.0f, 0.0f);


            OOO.Set(StarA, starOff);
            OOO.Set(StarB, starOff);
            OOO.Set(StarC, starOff);

            this.isGainStarA = false;
            this.isGainStarB = false;
            this.isGainStarC = false;
        }

        public void UpdateUI(int value, int valueA, int valueB, int valueC)
        {
            int max = (int)(valueC * 1.1f);
            // The fill is the score over the same 110% scale; for example, 1650 out of 3300 gives
            // 0.5.
            OOO.Set(ScoreSlider, value / (float)max);

            // Thresholds are tested independently, so a jump past several of them in one update
            // lights each of those stars and plays each sound in the same call.
            if (this.isGainStarA == false && value >= valueA)
            {
                this.isGainStarA = true;
                OOO.Set(StarA, starOn);
                OOO.PlaySound(SoundType.gain_star1);
            }

            if (this.isGainStarB == false && value >= valueB)
            {
                this.isGainStarB = true;
                OOO.Set(StarB, starOn);
                OOO.PlaySound(SoundType.gain_star2);
            }

            if (this.isGainStarC == false && value >= valueC)
            {
                this.isGainStarC = true;
                OOO.Set(StarC, starOn);
                OOO.PlaySound(SoundType.gain_star3);
            }
        }
    }
}
