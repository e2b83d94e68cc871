/*
 * A named plant area that can hold nested sub-areas.
 */
namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;


    public interface IEgdPlantArea
    {
        string Name { get; set; }

        IEgdPlantAreaCollection Areas { get; }
    }
}
