/*
 * Merges stream and conferencing settings into one feature whose flags are the OR of both
 * products. Modify and SystemModify pass each change on to both parts, stream first.
 */
using System.Runtime.Serialization;

namespace TelnoVik.Talk.UserDomains.Domain
{
    public abstract class MultiProductFeatureSettings : IFeatureSettings
    {
        /// <summary>
        /// Both products start as FeatureSettings.NotAvailable, and init limits replacing them to
        /// object creation.
        /// </summary>
        public FeatureSettings Stream { get; init; } = FeatureSettings.NotAvailable;
        public FeatureSettings Conferencing { get; init; } = FeatureSettings.NotAvailable;

        /// <summary>
        /// The three derived flags are kept out of serialized data and recomputed from the two
        /// products.
        /// </summary>
        [IgnoreDataMember]
        public bool Available => Stream.Available || Conferencing.Available;

        [IgnoreDataMember]
        public bool Enabled => Stream.Enabled || Conferencing.Enabled;

        /// <summary>
        /// Example: Stream available but disabled and Conferencing enabled but unavailable give
        /// Available and Enabled both true, so IsActive is true though neither product is.
        /// </summary>
        [IgnoreDataMember]
        public bool IsActive => Available && Enabled;

        public void Modify(bool enabled)
        {
            Stream.Modify(enabled);
            Conferencing.Modify(enabled);
        }

        /// <summary>
        /// Copies system-level settings product by product, so the argument and both of its parts
        /// must be non-null.
        /// </summary>
        public virtual void SystemModify(MultiProductFeatureSettings featureSettings)
        {
            Stream.SystemModify(featureSettings.Stream);
            Conferencing.SystemModify(featureSettings.Conferencing);
        }
    }
}
