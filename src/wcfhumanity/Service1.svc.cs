/*
 * GetData echoes an integer inside a sentence, and GetDataUsingDataContract appends "Suffix" to a
 * CompositeType's text when its flag is set.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;

namespace wcfhumanity
{
    public class Service1 : IService1
    {
        public string GetData(int value)
        {
            return string.Format("You entered: {0}", value);
        }

        /// <summary>
        /// A null argument throws. With default values, the same object comes back with its text
        /// changed to "Hello Suffix".
        /// </summary>
        public CompositeType GetDataUsingDataContract(CompositeType composite)
        {
            if (composite == null)
            {
                throw new ArgumentNullException("composite");
            }
            if (composite.BoolValue)
            {
                composite.StringValue += "Suffix";
            }
            return composite;
        }
    }
}
