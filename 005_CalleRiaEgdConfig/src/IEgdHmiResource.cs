/*
 * A named HMI resource with two descriptions and an intrinsic flag.
 */
namespace CalleRia.EgdConfig
{

    public interface IEgdHmiResource
    {
        string Name { get; set; }

        string Description { get; set; }

        string DescriptionAlt { get; set; }

        bool IsIntrinsic { get; }
    }
}
