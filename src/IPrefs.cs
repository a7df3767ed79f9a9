/// <summary>
/// Contract for a key-value store with int, float and string values, getters that fall back to a
/// default, a key check and a full wipe.
/// </summary>
public interface IPrefs
{
    void SetInt( string key, int val );
    int GetInt( string key, int defaultVal = 0 );

    void SetFloat( string key, float val );
    float GetFloat( string key, float defaultVal = 0 );

    bool HasKey( string key );
    string GetString( string key, string defaultVal = null );
    void SetString( string key, string val );

    void DeleteAll();
}
