/*
 * Values for IEgdProfile.SignatureCheckMethod; NotApplicable is 0 and the rest follow from 1.
 */
namespace CalleRia.EgdConfig
{

    public enum SignatureCheckTypes
    {
        NotApplicable = 0,
        None,
        SignatureOnly,
        SignatureAndConfigTime,
        SignatureAndConfigTimeStrict,
        ConfigTimeOnly
    }
}
