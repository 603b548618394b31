/*
 * Data contract describing a service entry: its name, a second name field, a status and a creation
 * time. All four are held as plain strings, and their setters store values without any checks.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;


namespace wcfhumanity
{
	[DataContract]
    public class Service
    {
        private string vServiceName;
        private string vServiceNameGuj;
        private string vStatus;
        private string vCreateDateTime;

        [DataMember]
        public string ServiceName
        {
            get { return vServiceName; }
            set { vServiceName = value; }
        }

        [DataMember]
        public string ServiceNameGuj
        {
            get { return vServiceNameGuj; }
            set { vServiceNameGuj = value; }
        }

        [DataMember]
        public string Status
        {
            get { return vStatus; }
            set { vStatus = value; }
        }

        /// <summary>
        /// The creation time stays a string, so no date parsing or format rule applies here.
        /// </summary>
        [DataMember]
        public string CreateDateTime
        {
            get { return vCreateDateTime; }
            set { vCreateDateTime = value; }
        }
    }
}
