/*
 * The master symbol table extends the symbol table base with alarm classes, plant areas and
 * sounds, and can be cloned.
 */
namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;

    public interface IEgdMasterSymbolTable : IEgdSymbolTableBase, IStandardEgdXmlDocument, IHasConfigExtensions
    {
        IEgdMasterSymbolTable Clone();

        IEgdAlarmClasses AlarmClasses { get; }

        IEgdPlantAreas PlantAreas { get; }

        IEgdSoundListContainer SoundListContainer { get; }
    }
}
