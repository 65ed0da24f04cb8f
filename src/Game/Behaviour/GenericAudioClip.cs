/*
 * Sound ids the popup base plays when a popup opens and closes.
 */
namespace Game.Behaviour
{
    public enum GenericAudioClip
    {
        popup_open,
        popup_close,
    }
}
