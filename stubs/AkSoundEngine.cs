// Stand-in for the Wwise sound engine's C# API (AkSoundEngine): it plays nothing and prints one line
// per call, which is how a run shows its sounds.
public static class AkSoundEngine
{
    public static void PostEvent(string eventName, UnityEngine.GameObject gameObject)
    {
        System.Console.WriteLine($"[sound] {eventName} on {gameObject.name}");
    }

    public static void SetRTPCValue(string name, float value)
    {
        System.Console.WriteLine($"[sound] {name} = {value}");
    }
}
