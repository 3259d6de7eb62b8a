// Stand-in for Unity IAP's receipt check (namespace UnityEngine.Purchasing.Security). It decodes
// nothing and validates nothing: Obfuscator.DeObfuscate returns an empty array and
// CrossPlatformValidator refuses every receipt, so the game's receipt check stays in force.
// GooglePlayTangle and AppleTangle ship with the game's sources and are not declared here.
using System;

namespace UnityEngine.Purchasing.Security
{
    public static class Obfuscator
    {
        /// <summary>Decodes nothing: always an empty array.</summary>
        public static byte[] DeObfuscate(byte[] data, int[] order, int key) => new byte[0];
    }

    public interface IPurchaseReceipt { }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        /// <summary>Refuses every receipt.</summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt) =>
            throw new IAPSecurityException("The stand-in validator accepts no receipt.");
    }
}
