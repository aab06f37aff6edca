/*
 * Storage is the Node subtype for STORAGE rows. Nothing here assigns StorageArray, so it is null
 * after construction.
 */
namespace FendaVia.ICM.Entities
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    public class Storage : Node
    {
        public Dictionary<double, double> StorageArray { get; private set; }

        public Storage()
        {
        }
    }
}
