/*
 * Shows one tutorial step: a character face, a text key built from level and index, and a touch
 * button. The panel sits at the height set in the step data. The window fades in on Show. Skip,
 * touch and press inputs are all sent to the single clickEvnet callback, which leaves any response
 * to the code that set it. Close is turned into a skip confirmation instead of closing the window.
 */
namespace ProjectN.Window
{
    #region ExternalNamespaces
    using System;
    using UnityEngine;

    using ProjectN.Game;
    #endregion

    public class TutorialWindow : Window
    {
        #region Nested Class
        /// <summary>
        /// The values passed to clickEvnet, one for each input the window reports.
        /// </summary>
        public enum ClickTypes
        {
            skip,
            touch,
            press,
        }
        #endregion

        #region Variables
        public UISprite image;
        public OUILabel content;
        public OUIButton touch;

        public Transform pivot;
        public Transform arrow;

        /// <summary>
        /// Null means the inputs are ignored; the owner sets it to receive them.
        /// </summary>
        public Action<ClickTypes> clickEvnet = null;
        #endregion

        #region Override Methods
        public override void Show(params object[] args)
        {
            base.Show();

            this.Alpha = 0.0f;
            // Tweening Alpha goes through its setter, so every panel of the window fades from 0 to
            // 1 over 0.5 s.
            Holoville.HOTween.HOTween.To(this, 0.5f, new Holoville.HOTween.TweenParms().Prop("Alpha", 1.0f));
        }

        public override void Hide(params object[] args)
        {
            base.Hide();
        }

        public override void Close()
        {
            // Close never closes the window itself. A "yes" only reports skip through clickEvnet,
            // and a "no" does nothing.
            WindowManager man = MonoSingleton<WindowManager>.Instance;            
            man.OpenYesNoPopup("튜토리얼을 스킵하시겠어요?",   
                               (bool result) =>
                               {
                                   if(result)
                                       this.OnSkip();
                               });
        }
        #endregion

        #region Public Methods
        public void Setup(TutorialData data, int level, int index)
        {
            OOO.Set(this.image, this.GetImageName(data.face));            
            // Builds a text key from the step position, so level 2, index 3 gives "tutorial2-3".
            OOO.Set(this.content, string.Format("tutorial{0}-{1}", level, index));
            
            // The touch button shows when the skip type is click or arrow_turn.
            OOO.Active(this.touch, data.skip == TutorialData.SkipTypes.click || data.skip == TutorialData.SkipTypes.arrow_turn);
            // Only the pivot's y changes, using windowH from the step data.
            OOO.Position(this.pivot, 0, data.windowH, 0);
        }
        #endregion

        #region Protected Methods
        protected string GetImageName(TutorialData.FaceTypes face)
        {
            string result = string.Empty;
            // Face types without a case give an empty sprite name.
            switch (face)
            {
                case TutorialData.FaceTypes.Happy:
                    result = "face0";
                    break;
                case TutorialData.FaceTypes.Brave:
                    result = "face0";
                    break;
                case TutorialData.FaceTypes.Sad:
                    result = "face0";
                    break;
            }
            return result;
        }
        #endregion

        #region Event Callbacks

        public void OnSkip()
        {
            if (this.clickEvnet != null)
                this.clickEvnet(ClickTypes.skip);
        }

        public void OnTouch()
        {
            if (this.clickEvnet != null)
                this.clickEvnet(ClickTypes.touch);
        }

        public void OnPress()
        {
            if (this.clickEvnet != null)
                this.clickEvnet(ClickTypes.press);
        }
        #endregion
    }
}
