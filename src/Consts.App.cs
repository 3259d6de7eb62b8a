/*
 * App-wide constants: the save format version and the integration keys, plus two values built from
 * the running app's bundle identifier when the type is first initialized.
 */
using UnityEngine;

public static partial class Consts
{
    public static class App
    {
        public const int SavesVersion = 3;
        public const string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
        public const string AppsFlyerDevKey = "APPSFLYER_DEV_KEY_PLACEHOLDER";
        
        public static readonly string AppsFlyerAppID = Application.identifier;
        public static readonly string StoreURL = "market://details?id=" + Application.identifier;
    }
}
