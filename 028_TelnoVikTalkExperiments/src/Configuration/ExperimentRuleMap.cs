/*
 * Makes every stored rule carry a type discriminator and lists the three rule subclasses it may
 * name; a new rule subclass needs its own AddKnownType here to be read back.
 */
using Backyard.Data.MongoDb;

using TelnoVik.Talk.Experiments.Models.Rules;

namespace TelnoVik.Talk.Experiments.Configuration;

internal class ExperimentRuleMap : MongoClassMap<ExperimentRuleBase>
{
    public ExperimentRuleMap()
    {
        SetDiscriminatorIsRequired(true);

        AddKnownType(typeof(UserPercentageExperimentRule));
        AddKnownType(typeof(DomainPercentageExperimentRule));
        AddKnownType(typeof(CustomPropertyPercentageExperimentRule));
    }
}
