/*
 * A Window subclass with two parameterless click handlers, OnGuest and OnSocial, whose bodies are
 * empty.
 */
namespace ProjectN.Window
{
    public class GuestModeWindow2 : Window
    {        
        public void OnGuest()
        {
        }

        public void OnSocial()
        {
        }
    }
}
