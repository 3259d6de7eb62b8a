/*
 * Holds a fixed block of bytes, stored as Base64 text, together with an integer table and a single
 * integer key, and exposes them only through Data(). Data() checks the IsPopulated flag and, when
 * it is set, passes all three values to a static helper and returns the bytes it produces.
 */
namespace UnityEngine.Purchasing.Security {
    public class AppleTangle
    {
        /// <summary>
        /// Returns null instead of bytes when IsPopulated is false, so callers must handle a null
        /// result; the helper runs again on every call, and nothing is cached here.
        /// </summary>
        public static byte[] Data() {
        	if (!IsPopulated) {
        		return null;
        	}
        	return Obfuscator.DeObfuscate(data, order, key);
        }
        /// <summary>
        /// Decoded once, during static initialization of the class; malformed Base64 here would
        /// throw a FormatException, which surfaces as a TypeInitializationException on first use of
        /// the type.
        /// </summary>
        private static byte[] data = System.Convert.FromBase64String("6gGQ1G5mvs0+1SlcUnei54YSxhGdgYjNroifmYSLhI6MmYSCg82smL+IgYSMg46IzYKDzZmFhJ7Njoifj4GIzZ6ZjIOJjJ+JzZmIn4CezYzC3Wwu6+XG6+zo6Orv791sW/dsXpmFgp+EmZTc+9356+646e7+4KydJPSfGLDjOJKydh/I7le4YqCw4Bx4c5fhSapmtjn72t4mKeKgI/mEPEZOnH+qvrgsQsKsXhUWDp0gC06h3W/pVt1v7k5N7u/s7+/s793g6+TDrUsaqqCS5bPd8uvuuPDO6fXd+9t0ocCVWgBhdjEemnYfmz+a3aIsmYSLhI6MmYjNj5TNjIOUzZ2Mn5k025Isarg0SnRU368WNTicc5NMv9386+646ef+56ydnYGIzaSDjsPctEro5JH6rbv885k+WmbO1qpOOIKfjI6ZhI6IzZ6ZjJmIgIiDmZ7D3eWz3W/s/OvuuPDN6W/s5d1v7Ond6O3ub+zi7d1v7Ofvb+zs7Ql8ROTNrqzdb+zP3eDr5MdrpWsa4Ozs7KQ1m3Le+YhMmnkkwO/u7O3sTm/szYKLzZmFiM2ZhYiDzYydnYGEjoyUzYyenpiAiJ7NjI6OiJ2ZjIOOiODr5MdrpWsa4Ozs6Ojt7m/s7O2xmprDjJ2dgYjDjoKAwoydnYGIjoydgYjNv4KCmc2urN3z+uDd293Z3+vuuPDj6fvp+cY9hKp5m+QTGYZgWvZQfq/J/8cq4vBboHGzjiWmbfrJDwY8Wp0y4qgMyiccgJUAClj6+opi5VnNGiZBwc2CnVvS7N1hWq4i0MuKzWfehxrgbyIzBk7CFL6HtomBiM2kg47D3MvdyevuuOnm/vCsnaiT8qGGvXusZCmZj+b9bqxq3mdszYyDic2OiJ+ZhIuEjoyZhIKDzZ3e27fdj9zm3eTr7rjp6/7vuL7c/mKebI0r9rbkwn9fFamlHY3Vc/gYl91v7Jvd4+vuuPDi7OwS6enu7+xTGZ52Az+J4iaUotk1T9MUlRKGJVjXQBni4+1/5lzM+8OZONHgNo/7b+zt6+THa6VrGo6J6OzdbB/dx+vY39zZ3d7bt/rg3tjd393U39zZ3cdrpWsa4Ozs6Ojt3Y/c5t3k6+648mhuaPZ00KraH0R2rWPBOVx9/zVm9GQzFKaBGOpGz93vBfXTFb3kPuvd4uvuuPD+7OwS6ejd7uzsEt3wLY7emhrX6sG7BjfizOM3V570oliEi4SOjJmEgoPNrJiZhYKfhJmU3FzdtQG36d9hhV5i8DOInhKKs4hRy93J6+646eb+8KydnYGIza6In5nBzY6In5mEi4SOjJmIzZ2CgYSOlOnr/u+4vtz+3fzr7rjp5/7nrJ2d4nDQHsakxfclEyNYVOM0s/E7JtD73fnr7rjp7v7grJ2dgYjNv4KCmYnYzvim+LTwXnkaG3FzIr1XLLW9RTGTz9gnyDg04juGOU/JzvwaTEGSrEV1FDwni3HJhvw9TlYJ9scu8oOJzY6Cg4mEmYSCg57NgovNmJ6I5cbr7Ojo6u/s+/OFmZmdntfCwpryfDbzqr0G6ACzlGnABttPuqG4AW35xj2Eqnmb5BMZhmDDrUsaqqCSvUdnODcJET3k6tpdmJjM");
        /// <summary>
        /// Kept as a set with data and key: all three go into the same call in Data(), so changing
        /// one alone changes what Data() returns.
        /// </summary>
        private static int[] order = new int[] { 51,4,38,42,37,5,19,18,24,51,31,48,39,58,51,52,46,33,51,58,27,41,40,47,36,58,30,59,53,41,56,42,58,45,36,55,53,50,47,53,51,50,49,46,50,57,48,56,49,50,56,51,53,59,54,57,56,57,59,59,60 };
        private static int key = 237;

        /// <summary>
        /// Initialized to true and readonly, so the null branch in Data() is not reached.
        /// </summary>
        public static readonly bool IsPopulated = true;
		}
}
