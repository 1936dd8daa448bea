/*
 * Contract for signing in with login data and exchanging a refresh token, both returning
 * TokenResponseModel.
 */
using System.Threading.Tasks;
using JaltaLio.API.Models.Users;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Users
{
    public interface IUsersApiService
    {
        Task<TokenResponseModel> GetAccessTokenAsync(LoginRequestModel data);
        Task<TokenResponseModel> RefreshTokenAsync(string refreshToken);
    }
}
