/*
 * Tests posting of internal-usage records from the usage screen (IU) against database state. Each
 * test saves a record with SaveIU, presses the screen's post, repost, delete or view actions, then
 * checks the status label, stock levels from Stock and journal rows queried through Db. Db is
 * given a table, a column or aggregate, and condition triples joined by "AND". Refusals are
 * checked through the last entry in Said.
 */
using System;
using System.Linq;
using CustomClass;
using Lib3;
using Xunit;

public class UsagePostingTests : Screens
{
    /// <summary>
    /// Returns the saved status column of the record with the given id, so the outcome is read from
    /// the database rather than from the screen label.
    /// </summary>
    private static string Status(string Id)
    {
        return (string)Db("ame_ic_iu", "var_status", "var_id", "=", Id);
    }

    [Fact]
    public void PostTakesTheStockAndJournalsItsCost()
    {
        // Stock is read before saving so the later checks compare against the starting balance
        // rather than a fixed number.
        double Paper = Stock(1), Glue = Stock(2);
        string Id = SaveIU("internal usage", "PAPER", "MAIN", 2, "GLUE", "MAIN", 3);
        // After a first post, the first action button is expected to show "Repost" and the second
        // action to be enabled.
        IU.Click_Post();
        Assert.Equal("Posted", IU.L_STATUS.Text);
        Assert.Equal("Repost", IU.M_ACTION_1.Text);
        Assert.True(IU.M_ACTION_2.Enabled);
        // With Paper at 100, posting 2 must leave 98 and, on the next line, posting 3 of Glue must
        // take 3 off its balance.
        Assert.Equal(Paper - 2, Stock(1));
        Assert.Equal(Glue - 3, Stock(2));
        object Jid = Db("ame_ic_iu", "int_jid", "var_id", "=", Id);
        // The debit on 6100 and the credit on 1300 must both total 49.0, so the journal balances
        // for the cost of the two lines.
        Assert.Equal(49.0, Convert.ToDouble(Db("ame_gl_je_detail", "SUM(dbl_debit)", "int_jid", "=", Jid, "AND", "var_accid", "=", "6100")));
        Assert.Equal(49.0, Convert.ToDouble(Db("ame_gl_je_detail", "SUM(dbl_credit)", "int_jid", "=", Jid, "AND", "var_accid", "=", "1300")));
        Assert.Equal(1L, Db("ame_sys_log", "COUNT(*)", "var_id", "=", Id, "AND", "var_action", "=", "Post"));
    }

    [Fact]
    public void ApplyToItemCostingCarriesTheCostToTheApplyBatch()
    {
        double Steel = Convert.ToDouble(Db("ame_sl_ic_batch", "dbl_value", "int_batch", "=", 4));
        IU.Click_Copy_To();
        IU.DGV.Rows.Clear();
        // Row sets cells by column index and value pairs, here an apply-to-item-costing line with
        // apply item STEEL, account 1310 and batch 4.
        Row(IU.DGV, 0, "GLUE", 3, "Apply to Item Costing", 4, "WS", 7, 2, 10, "STEEL", 12, "1310", 14, 4);
        IU.Click_Save();
        IU.Click_Post();
        // The batch value must rise by exactly the posted cost: a starting value of 50 must become
        // 57.
        Assert.Equal(Steel + 7, Convert.ToDouble(Db("ame_sl_ic_batch", "dbl_value", "int_batch", "=", 4)));
        object Jid = Db("ame_ic_iu", "int_jid", "var_id", "=", IU.T_ID.Text);
        Assert.Equal(7.0, Convert.ToDouble(Db("ame_gl_je_detail", "dbl_debit", "int_jid", "=", Jid, "AND", "var_accid", "=", "1310")));
    }

    [Fact]
    public void RepostPostsAgainOnceWithANewJournal()
    {
        double Paper = Stock(1);
        string Id = SaveIU("internal usage", "PAPER", "MAIN", 4);
        IU.Click_Post();
        object Jid = Db("ame_ic_iu", "int_jid", "var_id", "=", Id);
        // A second post on a posted record acts as a repost.
        IU.Click_Post();
        Assert.Equal("Posted", Status(Id));
        Assert.NotEqual(Jid, Db("ame_ic_iu", "int_jid", "var_id", "=", Id));
        // The first journal's header must be gone, and stock must fall only once, by 4, not by 8.
        Assert.Equal(0L, Db("ame_gl_je", "COUNT(*)", "int_jid", "=", Jid));
        Assert.Equal(Paper - 4, Stock(1));
    }

    [Fact]
    public void RepostStopsWhenTheTypeHasNoRepostRight()
    {
        string Id = SaveIU("damage", "PAPER", "MAIN", 1);
        IU.Click_Post();
        object Jid = Db("ame_ic_iu", "int_jid", "var_id", "=", Id);
        IU.Click_Post();
        // The "damage" type lacks the repost right, so the message is checked and the journal id
        // must stay as it was.
        Assert.Contains("no right to REPOST", Said.Last());
        Assert.Equal(Jid, Db("ame_ic_iu", "int_jid", "var_id", "=", Id));
    }

    [Fact]
    public void DeletePostedTransactionGivesTheStockBackAndOpensTheRecord()
    {
        double Glue = Stock(3);
        string Id = SaveIU("internal usage", "GLUE", "WS", 5);
        IU.Click_Post();
        object Jid = Db("ame_ic_iu", "int_jid", "var_id", "=", Id);
        // Deleting the posting must restore Glue at WS to its starting balance, reopen the record
        // and remove the journal detail rows.
        IU.Click_Post_Delete();
        Assert.Equal("Open", IU.L_STATUS.Text);
        Assert.Equal(Glue, Stock(3));
        Assert.Equal(0L, Db("ame_gl_je_detail", "COUNT(*)", "int_jid", "=", Jid));
    }

    [Fact]
    public void ViewOpensTheRecordsJournalOnce()
    {
        string Id = SaveIU("internal usage", "PAPER", "MAIN", 1, "GLUE", "MAIN", 1);
        IU.Click_Post();
        IU.Click_View();
        // A second View must not open another journal window: Single throws if there is more than
        // one GL_JE child.
        IU.Click_View();
        var Je = CustomModule.F.MdiChildren.OfType<GL_JE>().Single();
        Assert.Equal(Convert.ToString(Db("ame_ic_iu", "int_jid", "var_id", "=", Id)), Je.T_ID.Text);
        // Two usage lines are expected to produce four journal detail rows.
        Assert.Equal(4, Je.DGV.RowCount);
        Je.Close();
    }

    [Fact]
    public void PostStopsWithoutTheRightOrInALockedPeriod()
    {
        string Id = SaveIU("internal usage", "PAPER", "MAIN", 1);
        // The "clerk" user is refused. Switching back to "admin" and dating the record 1 June 2020
        // must then be refused for the period, and the record must stay Open.
        CustomModule.UID = "clerk";
        IU.Click_Post();
        Assert.Contains("no right to SubAdd", Said.Last());
        CustomModule.UID = "admin";
        IU.D_DATE.Value = new DateTime(2020, 6, 1);
        IU.Click_Post();
        Assert.Contains("locked period", Said.Last());
        Assert.Equal("Open", Status(Id));
    }

    [Fact]
    public void NegativeStockBlocksWithFlagZeroAndAsksWithAnother()
    {
        string Id = SaveIU("internal usage", "STEEL", "WS", 500);
        IU.Click_Post();
        // 500 of STEEL at WS is more than is on hand, and with ALLOW_NEGATIVE at 0 the post is
        // blocked outright.
        Assert.StartsWith("Stock would fall below zero: STEEL at WS", Said.Last());
        CustomModule.UpdateTable("ame_sys_setting", new object[] { "var_key", "=", "ALLOW_NEGATIVE" }, new object[] { "var_value", "1" });
        // The finally block resets ALLOW_NEGATIVE to 0 even when an assertion fails, so later
        // tests see the blocking setting.
        try
        {
            // Reply is the answer given to the confirmation prompt: No leaves the record Open, and
            // Yes lets it post.
            Reply = System.Windows.Forms.DialogResult.No;
            IU.Click_Post();
            Assert.EndsWith("Do you want to continue?", Said.Last());
            Assert.Equal("Open", Status(Id));
            Reply = System.Windows.Forms.DialogResult.Yes;
            IU.Click_Post();
            Assert.Equal("Posted", Status(Id));
            // The posting is deleted so that stock taken below zero is given back.
            IU.Click_Post_Delete();
        }
        finally
        {
            CustomModule.UpdateTable("ame_sys_setting", new object[] { "var_key", "=", "ALLOW_NEGATIVE" }, new object[] { "var_value", "0" });
        }
    }

    [Fact]
    public void NegativeQuantityRowBlocksThePost()
    {
        string Id = SaveIU("internal usage", "PAPER", "MAIN", 1, "GLUE", "MAIN", -2);
        IU.Click_Post();
        // Rows are counted from 1, so the -2 on the second saved line is reported as row 2.
        Assert.Contains("negative quantity in row 2", Said.Last());
        Assert.Equal("Open", Status(Id));
    }
}
