/*
 * Lists the available modal models and reads or switches the current one by name.
 */
using System.Collections.Generic;
using Algorithm;
using ObdeVio;




namespace PelviFen
{
    public interface IModalModel
    {
        List<ModalModel> GetAllModel();

        string GetCurrentModel();
        void ChangeCurrentModel(string name);
    }
}
