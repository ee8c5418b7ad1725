/*
 * A node in a procedure tree: title, description and link, with child nodes of the same type.
 */
using System.Collections.Generic;

namespace SharedLibrary
{
    public class ProcedureData
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Link { get; set; }
        public List<ProcedureData> Subprocedures { get; set; }
    }
}
