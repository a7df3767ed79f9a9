/// <summary>
/// An amount of the two currencies: coin (silver, the soft currency) and gem (gold crowns, the
/// hard currency).
/// </summary>
public struct CurrencyStruct{
	public int coin;
	public int gem;

	public CurrencyStruct(int coin, int gem){
		this.coin = coin;
		this.gem = gem;
	}
}
