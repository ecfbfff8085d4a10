/*
 * Manages named mode shapes: list their names, fetch one, delete one, or add one, optionally
 * appending it.
 */
using System.Collections.Generic;
using Algorithm;
using ObdeVio;




namespace PelviFen
{
    public interface IModalShape
    {
        //获取所有的振型
        List<string> GetAllShape();
        ModalShape GetShape(string name);
        void DelShape(string name);
        bool AddShape(ModalShape shape, bool append = false);
    }

}
