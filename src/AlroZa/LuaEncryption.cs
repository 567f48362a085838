/*
 * XORs every byte of a file with a repeating character key, so one Conversion method both encodes
 * and decodes. Encryption walks Assets/LuaScripts recursively and writes encoded .lua and .proto
 * files into outputPath. Decrypt reads one such file and returns its decoded bytes.
 */
using System.IO;
using UnityEngine;

namespace AlroZa {
    public class LuaEncryption : Singleton<LuaEncryption> {
        /// <summary>
        /// Filled from the static keystore when an instance is built; static initialisers run
        /// before any instance exists, so the key is already set.
        /// </summary>
        char[] keystores = keystore.ToCharArray ();

        private static string keystore = "YOUR_LUA_ENCRYPTION_KEY";

        /// <summary>
        /// Built by stripping /Assets from the project path. The folder is not created here, so it
        /// must already exist before Encryption writes into it.
        /// </summary>
        public string outputPath = Application.dataPath.Replace ("/Assets", string.Empty) + "/TempLuaScripts/Encryption/LuaScripts";

        public void Encryption () {
            DirectoryInfo dir = new DirectoryInfo ("Assets/LuaScripts");
            FileInfo[] files = dir.GetFiles ("*", SearchOption.AllDirectories);
            for (int i = 0; i < files.Length; i++) {
                if (files[i].Name.EndsWith (".lua") || files[i].Name.EndsWith (".proto")) {
                    string fullPath = files[i].FullName;
                    byte[] dataFile = File.ReadAllBytes (fullPath);
                    byte[] data = Conversion (dataFile);
                    // Only the file name is kept, so same-named files in different subfolders
                    // overwrite each other in the output.
                    File.WriteAllBytes (outputPath + "/" + files[i].Name, data);
                }
            }
        }

        public byte[] Decrypt (string fullPath) {
            byte[] data;
            byte[] dataFile = File.ReadAllBytes (fullPath);
            data = Conversion (dataFile);
            return data;
        }

        public byte[] Conversion (byte[] form) {
            byte[] to = new byte[form.Length];
            for (int i = 0; i < form.Length; i++) {
                // The key wraps around: with a 4-character key, index 5 uses keystores[1].
                // Applying Conversion twice restores the input, since x ^ k ^ k = x.
                int key_index = i % keystores.Length;
                int key = keystores[key_index];
                to[i] = (byte) (form[i] ^ key);
            }
            return to;
        }
    }
}
