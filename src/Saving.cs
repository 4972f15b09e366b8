/*
 * Writes and reads the save file. SaveGame gathers the statistics dictionary and the unlocked
 * achievement IDs from the two singletons. SaveFileHandler then serialises the result with
 * BinaryFormatter through a Rijndael encryption stream that uses a static key and IV. On load, a
 * binder admits only the SaveGame type, primitives, enums, strings, arrays of allowed types and
 * System.Collections.Generic types whose arguments are allowed; anything else aborts with
 * SerializationException.
 */
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using UnityEngine;

using Debug = UnityEngine.Debug;

internal class SaveFileHandler<T> {

	private static byte[] key = System.Convert.FromBase64String ( "AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA=" );
    private static byte[] iv = System.Convert.FromBase64String ("AAAAAAAAAAAAAAAAAAAAAA==");
   
	public static void Save(T obj, string filename) {
		// The crypto stream is disposed inside the file stream's scope, so its final padded block
		// is written before the file closes.
		using ( var rijndael = new RijndaelManaged {Key = key, IV = iv}) {
			// File.Create replaces any existing save.
			using ( var outputStream = File.Create( filename ) ) {
				using ( var cryptoStream = new CryptoStream( outputStream, rijndael.CreateEncryptor( ), CryptoStreamMode.Write ) ) {
					new BinaryFormatter( ).Serialize( cryptoStream, obj );
				}
			}
		}
	}

	public static T Load( string filename ) {
		using ( var rijndael = new RijndaelManaged { Key = key, IV = iv } ) {
			using ( var inputStream = File.Open( filename, FileMode.Open ) ) {
				using ( var cryptoStream = new CryptoStream( inputStream, rijndael.CreateDecryptor( ), CryptoStreamMode.Read ) ) {
					return (T)new BinaryFormatter { Binder = new SaveFileBinder( ) }.Deserialize( cryptoStream );
				}
			}
		}
	}

	private sealed class SaveFileBinder : SerializationBinder {

		public override System.Type BindToType( string assemblyName, string typeName ) {
			// Resolves the assembly-qualified name, then throws for an unknown or disallowed type,
			// which ends the load.
			var type = System.Type.GetType( typeName + ", " + assemblyName );
			if ( type == null || !IsAllowed( type ) )
				throw new SerializationException( "Type not allowed in save file: " + typeName );
			return type;
		}

		private static bool IsAllowed( System.Type type ) {
			// Arrays are judged by their element type, recursively, e.g. int[][] passes.
			if ( type.IsArray )
				return IsAllowed( type.GetElementType( ) );
			if ( type == typeof( T ) || type.IsPrimitive || type.IsEnum || type == typeof( string ) )
				return true;
			// A generic type from this namespace passes only if every type argument passes, e.g.
			// List<int> passes but List<object> does not.
			if ( type.IsGenericType && type.Namespace == "System.Collections.Generic" ) {
				foreach ( var argument in type.GetGenericArguments( ) ) {
					if ( !IsAllowed( argument ) )
						return false;
				}
				return true;
			}
			return false;
		}
	}

}

[System.Serializable]
public class SaveGame {

    /// <summary>
    /// A relative path, so it resolves against the process working directory.
    /// </summary>
    private const string fileName = "Save.sav";


    private List<int> unlockedAchievements;

    private Dictionary<StatType, float> playerStats;

    public static void Save () {

        if ( PlayerStatistics.instance ) {

            var save = new SaveGame() {
                playerStats = PlayerStatistics.instance.Stats,
                unlockedAchievements = AchievementManager.instance.UnlockedAchievements
            };

            SaveFileHandler<SaveGame>.Save( save, fileName );
        }
        else {
            Debug.Log( "No PlayerStatistics present, can not save!" );
        }

    }

    public static void Load() {

        // With no file, nothing is restored and the empty state created in Awake remains.
        if ( File.Exists( fileName ) ) {
            var save = SaveFileHandler<SaveGame>.Load( fileName );
            // Unlocks are applied before statistics, so the checks triggered by setting Stats skip
            // achievements already marked and earn only new ones.
            AchievementManager.instance.UnlockedAchievements = save.unlockedAchievements;
            PlayerStatistics.instance.Stats = save.playerStats;
        }
    }
}
