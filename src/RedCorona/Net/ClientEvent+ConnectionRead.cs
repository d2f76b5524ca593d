namespace RedCorona.Net
{
    /// <summary>
    /// Delegate definition of any function determining if the new connection is acceptable
    /// </summary>
    /// <param name="serv"></param>
    /// <param name="new_client"></param>
    /// <returns></returns>
    public delegate bool ClientEvent(Server serv, ClientInfo new_client);

    /// <summary>
    /// Delegate definition of any function handling a closed client connection
    /// </summary>
    /// <param name="ci">ClientInfo representing the connection</param>
    public delegate void ConnectionClosed(ClientInfo ci);

    /// <summary>
    /// Delegate definition of any notification delegates
    /// </summary>
    /// <param name="ci"></param>
    public delegate void ConnectionNotify(ClientInfo ci);

    /// <summary>
    /// Delegate definition of any function handling read strings
    /// </summary>
    /// <param name="ci">ClientInfo of the connection</param>
    /// <param name="text">Text read from the connection</param>
    public delegate void ConnectionRead(ClientInfo ci, string text);

    /// <summary>
    /// Delegate definition of any function handling read bytes
    /// </summary>
    /// <param name="ci">ClientInfo of the connection</param>
    /// <param name="bytes">bytes read from the connection</param>
    /// <param name="len">length of the contained data in the bytes</param>
    public delegate void ConnectionReadBytes(ClientInfo ci, byte[] bytes, int len);

    /// <summary>
    /// Delegate definition of any method handling a functioning message
    /// </summary>
    /// <param name="ci">ClientInfo of the client reading from</param>
    /// <param name="code">code of the message</param>
    /// <param name="bytes">bytes of the message</param>
    /// <param name="len">length of the message</param>
    public delegate void ConnectionReadMessage(ClientInfo ci, uint code, byte[] bytes, int len);

    /// <summary>
    /// Delegate definition of any method handling a wanting message
    /// </summary>
    /// <param name="ci">ClientInfo of the client reading from</param>
    /// <param name="code">code of the message</param>
    /// <param name="bytes">bytes of the message</param>
    /// <param name="start">position where the message began</param>
    /// <param name="read">the amount just read</param>
    /// <param name="sofar">the amount read in total</param>
    /// <param name="totallength">the total amount of the message</param>
    public delegate void ConnectionReadPartialMessage(ClientInfo ci, uint code, byte[] bytes, int start, int read, int sofar, int totallength);
}
