using System;
using System.Collections.Generic;

namespace SytaLin
{
    using System;
    using System.Collections;

    /// <summary>
    /// Функция сравнения значения идентификационных номеров.
    /// </summary>
    public class IdentNumberComparer : IComparer
    {
        /// <summary>
        /// Explicit implementation, so it is called only through an IComparer reference, as
        /// Array.Sort or ArrayList.Sort do.
        /// </summary>
        int IComparer.Compare(object x, object y)
        {
            // Если в функцию подается что-то отличное от идентификационных номеров, считаем их равными.
            if ((x.GetType() != typeof(UInt64)) || (y.GetType() != typeof(UInt64)))
            {
                // The type must be exactly UInt64, so a boxed Int32 or Int64 with the same value
                // also counts as equal.
                return 0;
            }

            UInt64 first = (UInt64)x;
            UInt64 second = (UInt64)y;

            // Сравниваем числовые значения.
            if (first == second)
            {
                return 0;
            }

            if (first < second)
            {
                return -1;
            }

            if (first > second)
            {
                return 1;
            }

            // Never reached, since the three checks above cover every pair of values.
            return 0;
        }
    }
}
