/*
 * Holds a success flag, an optional DataSet and a message list that starts empty rather than null.
 */
using System.Collections.Generic;
using System.Data;

namespace FT.GenericBL
{
    public class GenericResponse
    {
        public bool ResponseStatus { get; set; }
        public DataSet ResponseDataset { get; set; }
        public List<string> Messages { get; set; } = new List<string>();
    }
}
