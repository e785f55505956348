using Renravia.SportCenter.Domain;

namespace Renravia.SportCenter.Services
{
    /// <summary>
    /// Contract for storing sport customers and their member dues payments; it fixes no behaviour
    /// for null or duplicate input.
    /// </summary>
    public interface ISportCustomerService
    {
        void DeleteCustomer(SportCustomer customer);
        void InsertCustomer(SportCustomer customer);
        void UpdateCustomer(SportCustomer customer);
		
        /// <summary>
        /// Insertar un pago de cuota
        /// </summary>
        /// <param name="transaction"></param>
        void InsertMemberDuesTransaction(MemberDuesTransaction transaction);

        /// <summary>
        /// Actualiza un pago de cuota
        /// </summary>
        /// <param name="transaction"></param>
        void UpdateMemberDuesTransaction(MemberDuesTransaction transaction);
    }
}
