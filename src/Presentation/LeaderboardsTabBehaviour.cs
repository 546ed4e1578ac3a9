/*
 * Headquarters tab for leaderboards, with no behaviour beyond its base type.
 */
namespace DalleMex.Presentation
{
public class LeaderboardsTabBehaviour : HeadquartersTabBehaviour
{
    
}
}
