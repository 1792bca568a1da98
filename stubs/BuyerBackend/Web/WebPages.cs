// Stand-in for the buyer backend's web site: the invoice payment page, vehicle images, and a plain page for every other link the app opens.
using System.Net;
using BuyerBackend.State;

namespace BuyerBackend.Web;

public class WebPages(BackendConfig config, BackendState state)
{
    public void Map(WebApplication app)
    {
        var web = app.MapGroup(BackendConfig.PathOf(config.WebBase)).RequireHost(BackendConfig.HostsOf(config.WebBase));
        web.MapGet("/pay/{token}", (string token) =>
        {
            lock (state.Sync)
            {
                var invoice = state.Invoices.FirstOrDefault(i => i.PaymentToken == token);
                if (invoice == null || invoice.Paid)
                {
                    return Page("Payment", "<p>There is nothing to pay on this link.</p>", 404);
                }
                return Page($"Pay invoice {invoice.Number}",
                    $"<p>Amount due: £{invoice.UnpaidPence / 100m:0.00}</p><form method=\"post\"><button type=\"submit\">Pay £{invoice.UnpaidPence / 100m:0.00}</button></form>");
            }
        });
        // Paying marks the invoice paid and returns to the page at which the app closes its payment view.
        web.MapPost("/pay/{token}", (string token) =>
        {
            lock (state.Sync)
            {
                var invoice = state.Invoices.FirstOrDefault(i => i.PaymentToken == token && !i.Paid);
                if (invoice == null)
                {
                    return Page("Payment", "<p>There is nothing to pay on this link.</p>", 404);
                }
                invoice.Paid = true;
                return Results.Redirect(config.WebBase + (invoice.Type == "sundry" ? "/raltemex/invoices" : "/purchases"));
            }
        });
        web.MapGet("/img/{inventoryId}/{image}", (string inventoryId, string image) =>
        {
            Lot? lot;
            lock (state.Sync)
            {
                lot = state.LotByInventoryId(inventoryId);
            }
            return lot == null ? Results.NotFound() : Results.Text(
                $"<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"640\" height=\"480\"><rect width=\"640\" height=\"480\" fill=\"#d0d8e0\"/>" +
                $"<text x=\"320\" y=\"230\" font-size=\"32\" text-anchor=\"middle\">{WebUtility.HtmlEncode(lot.Description)}</text>" +
                $"<text x=\"320\" y=\"280\" font-size=\"28\" text-anchor=\"middle\">{WebUtility.HtmlEncode(lot.Vrm)} ({WebUtility.HtmlEncode(Path.GetFileNameWithoutExtension(image))})</text></svg>",
                "image/svg+xml");
        });
        web.MapGet("/{**path}", (string? path) => Page(path ?? "Home", "<p>This page of the auction site is not part of the stand-in.</p>"));
    }

    private static IResult Page(string title, string body, int status = 200) => Results.Content(
        $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{WebUtility.HtmlEncode(title)}</title></head><body><h1>{WebUtility.HtmlEncode(title)}</h1>{body}</body></html>",
        "text/html; charset=utf-8", statusCode: status);
}
