/*
 * Named sound with a type, wave file, frequency, duration, repeat count and delay.
 */
namespace QuataTro.Automation
{
    public interface ISoundDefinition
    {
        string Name { get; set; }
        SoundType SoundType { get; set; }
        string WaveFile { get; set; }
        int Frequency { get; set; }
        int Duration { get; set; }
        int RepeatQty { get; set; }
        int Delay { get; set; }
    }
}
