using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace garvoVo.BaseLogic.Combinatorics
{
    /// <summary>
    /// Every ordering of the given values (n! lists, equal values counted as different), the
    /// given order first. An empty input gives no orderings.
    /// </summary>
    public class Permutations<T> : IEnumerable<IList<T>>
    {
        private readonly List<T> values;

        public Permutations(IList<T> values)
        {
            this.values = new List<T>(values);
        }

        public IEnumerator<IList<T>> GetEnumerator()
        {
            int n = values.Count;
            if (n == 0)
            {
                yield break;
            }
            int[] order = Enumerable.Range(0, n).ToArray();
            while (true)
            {
                yield return order.Select(index => values[index]).ToList();

                // Next index order in lexicographic sequence.
                int i = n - 2;
                while (i >= 0 && order[i] > order[i + 1])
                {
                    i--;
                }
                if (i < 0)
                {
                    yield break;
                }
                int j = n - 1;
                while (order[j] < order[i])
                {
                    j--;
                }
                int temp = order[i];
                order[i] = order[j];
                order[j] = temp;
                Array.Reverse(order, i + 1, n - i - 1);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
