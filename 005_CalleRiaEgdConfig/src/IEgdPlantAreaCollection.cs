/*
 * An indexed list of plant areas. Create returns an area for the given text, while the two Add
 * overloads put one in the list, returning either its index or the area.
 */
namespace CalleRia.EgdConfig
{
    using System.Collections;


    public interface IEgdPlantAreaCollection
    {
        IEgdPlantArea Create(string text);

        int Add(IEgdPlantArea value);

        IEgdPlantArea Add(string text);

        IEgdPlantArea Find(string text);

        bool Contains(IEgdPlantArea value);

        int IndexOf(IEgdPlantArea value);

        void Insert(int index, IEgdPlantArea value);

        void Remove(IEgdPlantArea value);


        int Count { get; }

        void Clear();

        IEnumerator GetEnumerator();

        IEgdPlantArea this[int index] { get; set; }
    }
}
