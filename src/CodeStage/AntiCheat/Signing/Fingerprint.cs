/*
 * Builds a fingerprint for an assembly by hashing together the IL bytes of every declared method
 * body in it. The hash is then passed through ObscuredString.EncryptDecrypt with a fixed key and
 * hashed again. IntegrityChecker compares the result with stored fingerprints. On web, Flash and
 * WP8 players it logs a warning and returns an empty string.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CodeStage.AntiCheat.Crypto;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

#pragma warning disable 219

namespace CodeStage.AntiCheat.Signing
{
	internal class Fingerprint 
	{
        internal static string GetAssemblyFingerprint(Assembly assembly)
        {
            if (Application.platform == RuntimePlatform.FlashPlayer || Application.platform == RuntimePlatform.WP8Player || Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
            {
                Debug.LogWarning("Sorry, assembly fingerprint is not supported in WebPlayer, Flash Player and WP8 Player.");
                return string.Empty;
            }
            
            int length = 0;
            List<byte> IL = new List<byte>();

            Module[] modules = assembly.GetModules();
            for (int i = 0;i < modules.Length;i++)
            {
                Type[] types = modules[i].GetTypes();
                for (int j = 0; j < types.Length; j++)
                {
                    // DeclaredOnly keeps inherited methods from being counted again under each
                    // derived type.
                    MethodInfo[] methods = types[j].GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static);
                    for(int k = 0; k < methods.Length; k++)
                    { 
                        MethodBody methodBody = methods[k].GetMethodBody();

                        // skipping abstract methods and methods without code
                        if (methodBody != null)
                        {
                            byte[] bytes = methodBody.GetILAsByteArray();
                            IL.AddRange(bytes);
                            length += 1;
                        }
                    }
                }
            }

            // Bodies are concatenated in the order that modules, types and methods are returned,
            // so the hash depends on that order as well as on the bytes.
            string bunchMD5 = MD5Tools.GetMD5(IL.ToArray());
            IL.Clear();

            return MD5Tools.GetMD5(ObscuredString.EncryptDecrypt(bunchMD5, "FINGERPRINT_KEY_PLACEHOLDER"));
        }
	}
}
