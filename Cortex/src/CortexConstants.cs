/*
 * Shared enumerations: message kinds, game command codes, animation styles and directions, and
 * sprite commands. Each enum's numeric values follow declaration order, so inserting a member
 * renumbers all later ones.
 */
namespace Cortex
{
    public enum MessageType
    {
        /// <summary>
        /// Starting at 1 keeps 0, the default of an unset field, outside every named member;
        /// Request is 2 and Notification 3.
        /// </summary>
        Command = 1,
        Request, 
        Notification
    }

    public enum CommandFunc
    {
        /// <summary>
        /// Numbered from 1, so ExitGame is 10 and StopMusic is 22.
        /// </summary>
        LoadPlayArea = 1,
        FullscreenToggle,
        MinimizeGame,
        ActivateMenu,
        DeactivateMenu,
        PlayerIsPassive,
        PlayerIsActive,
        HideMouse,
        ShowMouse,
        ExitGame,
        SoundOn,
        SoundOff,
        MusicOn,
        MusicOff,
        IncreaseSound,
        DecreaseSound,
        IncreaseMusic,
        DecreaseMusic,
        PlayMusic,
        PauseMusic,
        ResumeMusic,
        StopMusic
    }

    public enum AnimaStyles
    {
        /// <summary>
        /// Declared first without a value, group is 0 and so the default.
        /// </summary>
        group,
        repeat,
        pingpong,
        playonce,
        timed_repeat,
        timed_pingpong
    }

    public enum AnimaDirection
    {
        /// <summary>
        /// Value 0 is none, so an unset direction reads as none.
        /// </summary>
        none,
        forword,
        reverse
    }

    public enum SpriteCommand
    {
        ShowSprite = 1,
        HideSprite,
        FadeOff,
        FadeOn,
        FadeToBlack,
        FadeFromBlack,
        Move,
        Scale,
        ChangeDepth
    }
}
