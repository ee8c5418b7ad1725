/*
 * Root of the procedure tree; Data starts as an empty list, not null.
 */
using System.Collections.Generic;

namespace SharedLibrary
{
    public class Procedures
    {
        public List<ProcedureData> Data { get; set; } = new();
    }
}
