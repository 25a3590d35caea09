/*
 * Generic singleton base for login modules that keeps the current token and licence date; Login
 * sets both and Logout clears both to null, and subclasses may override either.
 */
using System;

namespace JallaNor.Modules
{
    public abstract class LoginModuleBase<T> : SingletonBase<T> where T : LoginModuleBase<T>
    {
        public string Token { get; protected set; }

        public DateTime? LicenceDate { get; protected set; }

        public virtual void Login(string token, DateTime licenceDate, bool rememberMe, bool setDateSynchro = false)
        {
            Token = token;
            LicenceDate = licenceDate;
        }

        public virtual void Logout()
        {
            Token = null;
            LicenceDate = null;
        }
    }
}
