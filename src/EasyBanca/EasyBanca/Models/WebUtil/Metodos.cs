/*
 * Reports an error by storing only the exception message in the session under "retorno".
 */
using System;
using System.Web;

namespace EasyBanca.Models.WebUtil
{
    public static class Metodos
    {
        public static void TratarErro(Exception ex, HttpSessionStateBase session)
        {
            session["retorno"] = ex.Message;
        }
    }
}
