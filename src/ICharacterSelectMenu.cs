/// <summary>
/// Contract that is told the id of a unit that was deselected.
/// </summary>
public interface ICharacterSelectMenu
{
	void UnitDeselected(int unitId);
}
