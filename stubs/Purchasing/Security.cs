// Stand-in for Unity IAP's receipt validation namespace (UnityEngine.Purchasing.Security); the game only
// validates receipts on device builds, so here the namespace holds just its exception type.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
    }
}
