using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace ElviLor.Tests;

public class HostTests
{
    [Fact]
    public async Task TheHostStartsAndAnswers()
    {
        using var factory = new WebApplicationFactory<Program>();
        var response = await factory.CreateClient().GetAsync("/");
        Assert.Equal(System.Net.HttpStatusCode.NotFound, response.StatusCode);
    }
}
