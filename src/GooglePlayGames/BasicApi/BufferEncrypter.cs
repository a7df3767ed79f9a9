/*
 * Callback shape: takes a direction flag and a byte buffer, returns a byte buffer.
 */
namespace GooglePlayGames.BasicApi {
    public delegate byte[] BufferEncrypter(bool encrypt, byte[] data);
}
