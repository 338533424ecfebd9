/*
 * COM-visible holder for one entry of the array returned by GetSifrantCasovnihOmejitev: an integer
 * limitId, a description string and an integer value, exposed only through
 * _SifrantCasovneOmejitveModel.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("5E74458A-F5E1-46E4-8084-0E37B482B31D")]
    [ComVisible(true)]
    public class SifrantCasovneOmejitveModel : _SifrantCasovneOmejitveModel
    {
        /// <summary>
        /// Used for COM creation; limitId and value start at 0 and description at null.
        /// </summary>
        public SifrantCasovneOmejitveModel() { }

        public SifrantCasovneOmejitveModel(
            int limitId,
            string description,
            int value
        ) {
            this.limitId = limitId;
            this.description = description;
            this.value = value;
        }

        public int limitId { get; set; }
        public string description { get; set; }
        public int value { get; set; }
    }
}
