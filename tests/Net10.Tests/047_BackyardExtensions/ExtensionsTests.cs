/*
 * Exercises three Backyard.Extensions helpers: the ValidateObject attribute, which validates a
 * nested object through the standard DataAnnotations Validator, the Pluralize string extension,
 * and Base64Helper.EncodeToUtf8 reading from a stream.
 */
using System.Buffers;
using System.ComponentModel.DataAnnotations;
using System.Text;
using Backyard.Extensions;
using Backyard.Extensions.Validation;
using Xunit;

namespace Tests.BackyardExtensions;

public class ExtensionsTests
{
    /// <summary>
    /// Nested type whose two rules both fail when City is null and Zip is 0, because 0 is below the
    /// Range minimum of 1.
    /// </summary>
    private class Address
    {
        [Required]
        public string City { get; set; }

        [Range(1, 999999)]
        public int Zip { get; set; }
    }

    private class Order
    {
        /// <summary>
        /// Brings the Address rules into the validation of Order, since the standard Validator
        /// alone checks only Order's own properties.
        /// </summary>
        [ValidateObject]
        public Address Delivery { get; set; }
    }

    [Fact]
    public void ValidateObject_collects_nested_errors_under_the_parent_member()
    {
        var order = new Order { Delivery = new Address { City = null, Zip = 0 } };
        var results = new List<ValidationResult>();

        var valid = Validator.TryValidateObject(order, new ValidationContext(order), results, validateAllProperties: true);

        Assert.False(valid);
        // The nested failures come back as one CompositeValidationResult named after the Delivery
        // property, with the inner results kept inside it.
        var composite = Assert.IsType<CompositeValidationResult>(Assert.Single(results));
        Assert.Equal(["Delivery"], composite.MemberNames);
        // The names are sorted before comparing, so the test does not depend on the order in which
        // the inner rules ran.
        Assert.Equal(["City", "Zip"], composite.Results.SelectMany(r => r.MemberNames).OrderBy(x => x));
        var validOrder = new Order { Delivery = new Address { City = "Ekb", Zip = 620000 } };
        Assert.True(Validator.TryValidateObject(validOrder, new ValidationContext(validOrder), [], true));
    }

    [Fact]
    public void ValidateObject_passes_a_missing_nested_object()
    {
        var order = new Order { Delivery = null };

        // A null Delivery is skipped rather than reported as an error.
        Assert.True(Validator.TryValidateObject(order, new ValidationContext(order), [], validateAllProperties: true));
    }

    /// <summary>
    /// schoolchild is an irregular plural, and the other rows pin the plain -s ending, consonant
    /// plus y to -ies, and -x to -es.
    /// </summary>
    [Theory]
    [InlineData("schoolchild", "schoolchildren")]
    [InlineData("manager", "managers")]
    [InlineData("city", "cities")]
    [InlineData("box", "boxes")]
    public void Pluralize_applies_exceptions_and_ending_rules(string singular, string plural)
    {
        Assert.Equal(plural, singular.Pluralize());
    }

    /// <summary>
    /// Limits every async read to 4 bytes, so the 23-byte input comes as reads of 4, 4, 4, 4, 4 and
    /// 3. These never line up with base64's 3-byte groups, so the encoder must carry leftover bytes
    /// from one read to the next.
    /// </summary>
    private class ChunkedStream(byte[] data) : MemoryStream(data)
    {
        public override ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken = default)
            => base.ReadAsync(buffer[..Math.Min(buffer.Length, 4)], cancellationToken);
    }

    [Fact]
    public async Task Base64_encodes_a_stream_that_is_read_in_several_chunks()
    {
        var data = Encoding.ASCII.GetBytes("a stream read in chunks");
        var writer = new ArrayBufferWriter<byte>();

        await Base64Helper.EncodeToUtf8(writer, new ChunkedStream(data));

        // Convert.ToBase64String of the whole array, padding included, is the reference.
        Assert.Equal(Convert.ToBase64String(data), Encoding.ASCII.GetString(writer.WrittenSpan));
    }
}
