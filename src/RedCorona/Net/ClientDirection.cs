namespace RedCorona.Net
{
    /// <summary>
    /// Represents a direction relative to servers and clients
    /// </summary>
	public enum ClientDirection
	{
		/// <summary>
        /// Client receiving data
		/// </summary>
        In,			
		/// <summary>
        /// Client sending data
		/// </summary>
        Out,		
		/// <summary>
        /// Client sending data, server receiving data
		/// </summary>
        Left,		
		/// <summary>
        /// Client receiving data, server sending data
		/// </summary>
        Right,		
		/// <summary>
        /// Client receiving and sending data, server receiving and sending data
		/// </summary>
        Both
	}
}
