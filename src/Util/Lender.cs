/*
 * Keeps a growing pool of instances and hands them out in order, reusing them after each reset.
 */
using System;

namespace IxroTra.Util;

// Hands out reusable instances. The Ctor creates a new instance whenever more are borrowed than
// exist; ResetCounter makes every instance available again, so a borrowed value must not be
// relied on after the counter has been reset.
internal class Lender<T>
{
    private readonly System.Func<T> Ctor;
    private readonly System.Collections.Generic.List<T> Items = [];
    private int Counter;

    internal Lender(System.Func<T> ctor)
    {
        Ctor = ctor ?? throw new System.ArgumentNullException(nameof(ctor));
    }

    internal void ResetCounter()
    {
        Counter = 0;
    }

    /// <summary>
    /// For example, three borrows create three items; after a reset, four borrows reuse those three
    /// and create one more.
    /// </summary>
    internal T Borrow()
    {
        if (Items.Count <= Counter)
        {
            Items.Add(Ctor());
        }
        return Items[Counter++];
    }
}
