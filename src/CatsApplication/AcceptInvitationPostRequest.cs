/*
 * Request type that adds no members to its BackendRequest base.
 */
namespace DalleMex.CatsApplication
{
    public class AcceptInvitationPostRequest : BackendRequest
    {

    }
}
