/*
 * Converts a key event to the character it produces under its current meta state, or null when
 * GetUnicodeChar yields 0.
 */
using Android.Content.Res;
using Android.Views;

namespace TalveDex.Droid.Models
{
    public static class VirualKeyManager
    {
        public static char? CatchKey(KeyEvent keyEvent)
        {
            var keyText = (char)keyEvent.GetUnicodeChar(keyEvent.MetaState);
            if (keyText == 0)
            {
                return null;
            }
            return keyText;
        }
    }
}
