// Stand-in for Unity's timeline player (UnityEngine.Playables): the time runs with the frame loop
// from Play and the director stops at the duration that the scene builder sets.
namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        double time;

        public PlayableDirector() { FrameLoop.tickers.Add(this); }

        public double duration { get; set; }
        public PlayState state { get; private set; }

        public void Play() => state = PlayState.Playing;
        public void Stop() { state = PlayState.Paused; time = 0; }

        internal override void Tick()
        {
            if (state != PlayState.Playing) return;
            time += Time.deltaTime;
            if (time >= duration) Stop();
        }
    }

    public enum PlayState { Paused, Playing }
}
