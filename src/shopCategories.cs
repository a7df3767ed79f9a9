/// <summary>
/// Item categories (ItemStruct.category): equipment from weapons to helm, boots, and the store's
/// goods (scrolls, heroes, resources such as coin packs, speed-up timers, healing).
/// </summary>
public enum shopCategories{
	weapons = 1,
	helm = 6,
	scrolls = 7,
	hero = 8,
	resources = 9,
	longTimer = 10,
	healing = 11,
	boots = 13,
}
