/*
 * Declares a two-operation service contract whose operations carry no WebInvoke or WebGet
 * attributes.
 */
using System.ServiceModel;

namespace wcfhumanity
{
    [ServiceContract]
    public interface IService1
    {
        [OperationContract]
        string GetData(int value);

        [OperationContract]
        CompositeType GetDataUsingDataContract(CompositeType composite);
    }
}
