using System.Collections.Generic;

namespace VALNEVIK.Central.Common.AppServices
{
    public interface ILookupConnectionManager
    {
        List<LookupConnection> ReadAllLookupConnectionInfo();

        LookupConnection ReadLookupConnectionInfo(string key);
    }
}
