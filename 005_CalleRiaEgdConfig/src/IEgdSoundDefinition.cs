namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;

    using QuataTro.Automation;


    /// <summary>
    /// Defines an alarm sound as either a wave file or a beep.
    /// </summary>
    public interface IEgdSoundDefinition
    {
        string Name { get; set; }

        EgdSoundType SoundType { get; set; }

        /// <summary>
        /// Name of the wav file when sounding/playing a wave file, or a beep file when sounding/playing
        /// a beep.
        /// </summary>
        string WaveFile { get; set; }

        /// <summary>
        /// Beeper Frequency.  100 - 5000 Hz.  1000-2000 is good for emergency signals.  2000 is very good.
        /// </summary>
        int Frequency { get; set; }

        /// <summary>
        /// Beeper duration in milliseconds
        /// </summary>
        int Duration { get; set; }

        /// <summary>
        /// Number of times to repeat audio
        /// </summary>
        int RepeatQty { get; set; }

        /// <summary>
        /// Delay during repeats in milliseconds
        /// </summary>
        int Delay { get; set; }

        /// <summary>
        /// Compares the contents of two sound definitions.
        /// </summary>
        bool Compare(IEgdSoundDefinition sounddef);
    }
}
