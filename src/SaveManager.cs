using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// Writes one object graph to a file and reads it back whole, with the same serialization as
/// MultiplayerSerialization (binary XML of the DataContractSerializer). An encrypted file holds a
/// random 16-byte IV followed by the AES-256-CBC encryption of those bytes, with the key below;
/// a file must be loaded with the same encrypted setting it was saved with.
/// </summary>
public class SaveManager
{
    private static SaveManager instance;
    public static SaveManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SaveManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// The project's own save key: changing this text makes every encrypted save unreadable.
    /// </summary>
    private static readonly byte[] key = SHA256.HashData(Encoding.UTF8.GetBytes("DragRace/SaveManager/Values"));

    /// <summary>
    /// With runAsync false the file is read and done is called before Load returns; with true the
    /// work and the call to done happen on a worker thread. A missing or unreadable file calls
    /// done with default(T) and FAIL.
    /// </summary>
    public void Load<T>(string path, Action<T, SaveResult, string> done, bool encrypted, bool runAsync)
    {
        if (runAsync)
        {
            Task.Run(() => Load(path, done, encrypted, false));
            return;
        }

        T data = default(T);
        SaveResult result = SaveResult.SUCCESS;
        string message = "";
        try
        {
            byte[] bytes = File.ReadAllBytes(path);
            if (encrypted)
            {
                bytes = Decrypt(bytes);
            }
            data = MultiplayerSerialization.FromBytes<T>(bytes);
        }
        catch (Exception e)
        {
            result = SaveResult.FAIL;
            message = e.Message;
        }
        done(data, result, message);
    }

    /// <summary>
    /// Replaces the file at path (creating its folder if needed); done gets SUCCESS, or FAIL with
    /// the reason.
    /// </summary>
    public void Save<T>(T data, string path, Action<SaveResult, string> done, bool encrypted)
    {
        SaveResult result = SaveResult.SUCCESS;
        string message = "";
        try
        {
            byte[] bytes = MultiplayerSerialization.ToBytes(data);
            if (encrypted)
            {
                bytes = Encrypt(bytes);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllBytes(path, bytes);
        }
        catch (Exception e)
        {
            result = SaveResult.FAIL;
            message = e.Message;
        }
        done(result, message);
    }

    private static byte[] Encrypt(byte[] plain)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            aes.GenerateIV();
            byte[] cipher = aes.EncryptCbc(plain, aes.IV);
            byte[] file = new byte[aes.IV.Length + cipher.Length];
            aes.IV.CopyTo(file, 0);
            cipher.CopyTo(file, aes.IV.Length);
            return file;
        }
    }

    private static byte[] Decrypt(byte[] file)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            byte[] iv = new byte[16];
            Array.Copy(file, iv, iv.Length);
            return aes.DecryptCbc(new ReadOnlySpan<byte>(file, iv.Length, file.Length - iv.Length), iv);
        }
    }
}
