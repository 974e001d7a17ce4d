/*
 * Type-based lookups over weapon lists.
 */
using System.Collections.Generic;
using System.Linq;

public static class WeaponsListExtensions {
	public static bool Has<T>(this IEnumerable<Weapon> weapons) where T : Weapon
	{
		return weapons.Any(w => w is T);
	}

	public static T Get<T>(this IEnumerable<Weapon> weapons) where T : Weapon {
		// Returns null when no weapon matches, and throws when more than one does.
		return(T)weapons.SingleOrDefault(w => w is T);
	}

	/// <summary>
	/// Picks the highest-level weapon with ammo, or any Coldarms; throws when none qualifies. Equal
	/// levels keep list order.
	/// </summary>
	public static Weapon GetMostPowerful(this IEnumerable<Weapon> weapons) {
		return weapons
            .Where(w => ((w.Rounds + w.Magazine) > 0) || w is Coldarms)
			.OrderByDescending(w => w.Level)
			.First();
	}
}
