/*
 * Declares asynchronous sign-in that turns a user name and password into a LoginModel, and a
 * refresh call that reports a bool.
 */
using JaltaLio.Mobile.Application.Core.Models.Users;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services.Users
{
    public interface IUsersService
    {
        Task<LoginModel> LoginAsync(string userName, string userPasword);
        Task<bool> RefreshTokenAndGetVendorsAsync();
    }
}
