/*
 * Stores objects as binary-serialized files named by the caller under
 * Application.persistentDataPath. Load returns null when the file is absent, and IsLoading reports
 * true only while Deserialize is running.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;

public static class SaveLoadSystem
{
  static bool isLoading = false;

  /// <summary>
  /// File.Create replaces any existing file of that name.
  /// </summary>
  public static void Save(string name, object ob)
  {
    BinaryFormatter bf = new BinaryFormatter();
    FileStream file = File.Create(Application.persistentDataPath + "/" + name);
    bf.Serialize(file, ob);
    file.Close();
  }

  public static object Load(string name)
  {
    if (File.Exists(Application.persistentDataPath + "/" + name))
    {
      isLoading = true;
      BinaryFormatter bf = new BinaryFormatter();
      FileStream file = File.Open(Application.persistentDataPath + "/" + name, FileMode.Open);
      try
      {
        return bf.Deserialize(file);
      }
      finally
      {
        // Runs whether Deserialize returns or throws, so the file is closed and the flag cleared
        // either way.
        file.Close();
        isLoading = false;
      }
    }
    else
    {
      return null;
    }
  }

  public static bool Exists(string name)
  {
    return File.Exists(Application.persistentDataPath + "/" + name);
  }

  public static void Delete(string name)
  {
    File.Delete(Application.persistentDataPath + "/" + name);
  }

  public static bool IsLoading()
  {
    return isLoading;
  }
}
