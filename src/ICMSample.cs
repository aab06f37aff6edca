/*
 * Pairs an object identifier with a list of numeric values; the list starts empty rather than
 * null.
 */
using System.Collections.Generic;

namespace FendaVia.ICM
{
    public class ICMSample
    {
        public ICMSample(string objectId)
        {
            this.ObjectId = objectId;
            this.Datas = new List<double>();
        }

        public string ObjectId { get; set; }

        public List<double> Datas { get; set; }
    }
}
