/*
 * Decides whether the running build is unmodified by combining the platform's genuine check with
 * assembly fingerprints kept in a text resource. The resource ends with a signature, which is
 * checked against an MD5 of the rest of the text first. Each remaining line is then decoded into
 * an assembly name and a fingerprint. Those fingerprints are compared with
 * Fingerprint.GetAssemblyFingerprint for loaded assemblies of the same name. Loaded assemblies not
 * listed in the resource are not checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using CodeStage.AntiCheat.Crypto;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

#pragma warning disable 219

namespace CodeStage.AntiCheat.Signing
{
	public class IntegrityChecker
	{
        const string newLine = "\r\n";

        public IntegrityChecker()
        {
        }

        /// <summary>
        /// On web, WP8 and Flash players a check is possible only where the genuine check exists;
        /// on other platforms the fingerprint check always applies.
        /// </summary>
        public static bool IntegrityCheckAvailable()
        {
            if (Application.isWebPlayer || Application.platform == RuntimePlatform.WP8Player || Application.platform == RuntimePlatform.FlashPlayer)
            {
                return Application.genuineCheckAvailable;                
            }

            return true;
        }

        public static bool Valid()
        {
            if (!IntegrityCheckAvailable()) return true;

            bool valid = true;

            // assembly fingerprints can't be taken on these players, so only the genuine check counts there
            valid = Application.isWebPlayer || Application.platform == RuntimePlatform.WP8Player || Application.platform == RuntimePlatform.FlashPlayer || AreAssembliesValid();

            // Where the genuine check exists, it must also pass, so either check failing makes the
            // result false.
            if (Application.genuineCheckAvailable)
                return valid && Application.genuine;

            return valid;
        }

        static bool AreAssembliesValid()
        {
            // loading signatures data file
            TextAsset signaturesData = (TextAsset)Resources.Load("fn", typeof(TextAsset));
            // A missing resource counts as a failed check, not as nothing to check.
            if (signaturesData == null) return false;

            byte[] rawSignaturesData = Encoding.UTF8.GetBytes(signaturesData.text);
            Resources.UnloadAsset(signaturesData);

            MemoryStream memoryStream = new MemoryStream(rawSignaturesData, false);
            TextReader reader = new StreamReader(memoryStream);

            // check data integrity
            if (!SignaturesFileGenuine(reader)) return false;

            // read assemblies fingerprints
            memoryStream.Position = 0;
            // SignaturesFileGenuine read the stream to its end, so the stream is rewound and a new
            // reader is made to avoid reusing buffered data.
            reader = new StreamReader(memoryStream);

            Dictionary<string, string> signaturesDictionary = new Dictionary<string, string>();

            string line;
            while ((line = ReadeLineFromTextReader(reader)) != string.Empty)
            {
                // Each line is unescaped and then passed through EncryptDecrypt with a fixed key
                // to get the plain name=:::=fingerprint text.
                line = Uri.UnescapeDataString(line);
                line = ObscuredString.EncryptDecrypt(line, "Greetings from Russia");

                if (!line.Contains("=:::="))
                {
                    return false;
                }
                else
                {
                    // For example, "Assembly-CSharp=:::=abc" gives the name Assembly-CSharp and
                    // the fingerprint abc; a repeated name makes Add throw.
                    string[] valueStrings = line.Split(new string[] { "=:::=" }, StringSplitOptions.RemoveEmptyEntries);
                    string assemblyName = valueStrings[0];
                    string assemblyFingerprint = valueStrings[1];

                    signaturesDictionary.Add(assemblyName, assemblyFingerprint);
                }
            }

            reader.Close();
            memoryStream.Close();
            reader.Dispose();
            memoryStream.Dispose();

            // getting assemblies fingerprints and check they signatures from file
            bool success = true;
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assembly in assemblies)
            {
                string assemblyName = assembly.GetName().Name;
                // Only assemblies listed in the resource are fingerprinted, and the first mismatch
                // ends the loop.
                if (signaturesDictionary.ContainsKey(assemblyName))
                {
                    string fingerprint = Fingerprint.GetAssemblyFingerprint(assembly);
                    if (fingerprint != signaturesDictionary[assemblyName])
                    {
                        success = false;
                        break;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Reads up to a CR, LF or CRLF and returns the text without the terminator; at end of
        /// input it returns what was read, or null if nothing was read.
        /// </summary>
        static string ReadeLineFromTextReader(TextReader reader)
        {
            int ch;
            StringBuilder sb = new StringBuilder();
            while (true)
            {
                ch = reader.Read();
                if (ch == -1)
                {
                    if (sb.Length <= 0) return null;
                    return sb.ToString();
                }
                if (ch == '\r' || ch == '\n') break;
                sb.Append((char)ch);
            }

            // A CR followed by LF counts as one line break, so the LF is consumed to avoid an
            // extra empty line.
            if (ch == '\r' && reader.Peek() == '\n')
                reader.Read();

            return sb.ToString();
        }

        /// <summary>
        /// Expects the text to be the data, then two CRLFs, then the signature, then a final CRLF.
        /// </summary>
        static bool SignaturesFileGenuine(TextReader reader)
        {
            string inBetween = "\r\n";
            bool success = false;

            string allData = reader.ReadToEnd();

            // init string with signature
            string signature = allData.Substring(allData.LastIndexOf(inBetween + inBetween, StringComparison.Ordinal));

            // seek back to the separator
            allData = allData.Replace(signature, string.Empty) + inBetween;

            // remove separator from the signature
            signature = signature.Remove(0, inBetween.Length*2);
            // For example, a tail of \r\n\r\nSIG\r\n becomes SIG once the four leading and two
            // trailing characters are removed.
            signature = signature.Remove(signature.Length - inBetween.Length, inBetween.Length);

            byte[] rawData = Encoding.UTF8.GetBytes(allData);
            MemoryStream memoryStream = new MemoryStream(rawData, false);

            // The hash covers the data part with one CRLF appended, not the signature.
            string md5File = MD5Tools.GetMD5(memoryStream);
            md5File = Uri.EscapeDataString(ObscuredString.EncryptDecrypt(md5File, "howdy"));

            memoryStream.Close();
            
            success = signature == md5File;
            return success;
        }
    }
}
