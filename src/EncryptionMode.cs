/// <summary>
/// PayloadEncryption is 0 and DatagramEncryption is set to 10, so values 1 to 9 are unused.
/// </summary>
public enum EncryptionMode
{
	PayloadEncryption,
	DatagramEncryption = 10
}
