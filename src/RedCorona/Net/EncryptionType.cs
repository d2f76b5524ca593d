namespace RedCorona.Net
{
	/// <summary>
    /// Whether or not we should use encryption
	/// </summary>
	public enum EncryptionType
	{
        /// <summary>
        /// No encryption
        /// </summary>
        None,
        /// <summary>
        /// Using the same key on the client and server
        /// </summary>
        ServerKey,
        /// <summary>
        /// RSA encryption using both server and client public keys
        /// </summary>
        ServerRSAClientKey,
    }
}
