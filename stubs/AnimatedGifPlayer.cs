// Stand-in for OldMoatGames' AnimatedGifPlayer, a renderer that plays an animated GIF.
// Headless there is nothing to draw: it keeps the file it was given and whether it plays.
namespace OldMoatGames
{
    public class AnimatedGifPlayer : UnityEngine.MonoBehaviour
    {
        public string FileName;

        public bool IsPlaying { get; private set; }

        /// <summary>Starts playing FileName.</summary>
        public void Init()
        {
            IsPlaying = true;
            UnityEngine.Debug.Log("AnimatedGifPlayer: playing " + FileName);
        }
    }
}
