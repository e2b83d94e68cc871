/*
 * Declares one creator per configuration interface plus version queries, which EgdClassFactory
 * implements by forwarding each Create call to a loaded instance.
 */
using System;

namespace EgdCfgClientLibrary
{
    public interface IEgdClassFactory
    {
    IEgdCfgClient CreateEgdCfgClient();
    IUnusedProducedData CreateUnusedProducedData();
    IWhereUsedProducedData CreateWhereUsedProducedData();
    ICompareConfig CreateCompareConfig();
    IBindConfig CreateBindConfig();
    IValidate CreateValidate();
    IToolSupport CreateToolSupport();

    // Version returns.
    string GetCOMVersion();
    string GetAssemblyVersion();
    string GetProductVersion();
  }
}
