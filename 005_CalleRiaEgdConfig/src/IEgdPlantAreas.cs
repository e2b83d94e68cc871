/*
 * Top-level plant areas, convertible to and from a string array.
 */
namespace CalleRia.EgdConfig
{

    public interface IEgdPlantAreas
    {
        string[] AreaArray();

        void Create(string[] areas);

        IEgdPlantAreaCollection Areas { get; }
    }
}
