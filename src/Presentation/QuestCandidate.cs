/*
 * Search entry for one hero: its id, stars, power and requirement code, plus a Used flag the
 * combinator sets while building a group.
 */
namespace DalleMex.Presentation
{
    public class QuestCandidate
    {
        public int Id;
        public int Stars;
        public double Power;
        private int _requirementsCode;
        public bool Used;
        public int NumberOfRequirements;
        public int NumberOfRequirementsExact;

        /// <summary>
        /// Setting the code also sets both counts to its number of set bits for codes 1 to 7;
        /// example: code 5 gives 2. Any other code, including 0, gets an exact count of 0 and
        /// NumberOfRequirements 4, which puts it last in the ascending requirement sort.
        /// </summary>
        public int RequirementsCode
        {
            get => _requirementsCode;
            set
            {
                _requirementsCode = value;
                NumberOfRequirementsExact = 0;
                NumberOfRequirements = 4;
                int reqExact = 0;
                switch (RequirementsCode)
                {
                    case 1:
                        reqExact = 1;
                        break;
                    case 2:
                        reqExact = 1;
                        break;
                    case 4:
                        reqExact = 1;
                        break;
                    case 3:
                        reqExact = 2;
                        break;
                    case 5:
                        reqExact = 2;
                        break;
                    case 6:
                        reqExact = 2;
                        break;
                    case 7:
                        reqExact = 3;
                        break;
                    default:
                        break;
                } 

                if (reqExact != 0)
                {
                    NumberOfRequirementsExact = reqExact;
                    NumberOfRequirements = reqExact;
                }
            }
        }
    }
}
