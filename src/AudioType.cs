// Which options volume an ImprovedAudioSource follows: the music volume, or the sound volume for
// everything else. Global, so it shadows UnityEngine.AudioType in the game's files.
public enum AudioType {
    SOUND,
    MUSIC
}
