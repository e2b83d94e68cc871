/*
 * A named HMI resource with a description and an alternate-language description. Name and both
 * descriptions have setters but are marked ReadOnly for designers and grouped under shared
 * category names. IsIntrinsic is hidden from browsing and separates resources from the initially
 * loaded list from those added later.
 */
using System;
using System.ComponentModel;

namespace QuataTro.Automation
{
    public interface IHmiResource
    {
        [ReadOnly(true), Description("The unique name of this HMI_Resource object."), Category(CommonCategoryNames.Name)]
        String Name { get; set; }
        [ReadOnly(true), Description("The description of this HMI_Resource object."), Category(CommonCategoryNames.Description)]
        String Description { get; set; }
        [ReadOnly(true), Description("The alternate language description of this HMI_Resource object."), Category(CommonCategoryNames.Description)]
        String DescriptionAlt { get; set; }

        [ReadOnly(true), Browsable(false), Description("Flag is True if this HMI_Resource is in the current static list, False if the HMI_Resource has been added to the list since it was initially loaded.")]
        bool IsIntrinsic { get; }
    }
}
