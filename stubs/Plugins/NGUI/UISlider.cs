// Replacement for NGUI's UISlider (NGUI plug-in): a progress bar the user can drag; here it holds its value like
// UIProgressBar (nothing is dragged).
public class UISlider : UIProgressBar
{
}
