/*
 * Models a tree of plant areas. Each area has a name, a settable parent, child areas, a root
 * container and a full path. The child collection is an IList with typed add, create, find, insert
 * and remove overloads. The root container holds the top-level areas, returns them as a string
 * array, looks up branches by string, and offers Open, Save and Clear.
 */
namespace QuataTro.Automation
{
    using System.Collections;

    public interface IPlantArea
    {
        string Name { get; set; }
        IPlantArea Parent { get; set; }

        IPlantAreaCollection Areas { get; }
        IPlantAreas RootContainer { get; set; }


        string FullPath();
    }

    public interface IPlantAreaCollection: IList
    {
        IPlantArea Create(string text, IPlantArea parent);
        int Add( IPlantArea value );
        IPlantArea Add(string text, IPlantArea parent);
        IPlantArea Find(string text);
        bool Contains( IPlantArea value );
        int IndexOf( IPlantArea value );
        void Insert( int index, IPlantArea value );
        void Remove( IPlantArea value );
    }

    public interface IPlantAreas
    {
        string[] AreaArray();

        IPlantAreaCollection Areas { get; }

        void Save();

        void Open();

        void Clear();
        bool Contains(string plantareabranch);
        string this[string plantareabranch] { get; }
    }

}
