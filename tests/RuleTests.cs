/*
 * Exercises the inventory, item requirement and health rules directly on the live scene's
 * singletons after clicking Play. Items are built at runtime so that ids can repeat.
 */
using System;
using FPSCharacterController.Scrips;
using Inventory;
using UnityEngine;
using Xunit;

/// <summary>The inventory, requirement and health rules the game rests on, on the scene's own objects.</summary>
public class RuleTests
{
    private static Item NewItem(string id)
    {
        var item = ScriptableObject.CreateInstance<Item>();
        item.id = id;
        item.displayName = id;
        return item;
    }

    [Fact]
    public void InventoryStacksByIdIgnoresNonPositiveAmountsAndDropsEmptyStacks()
    {
        using var game = new Game();
        game.Do("click btnPlay");
        var inv = InventorySystem.instance;
        // Two separate Item instances share the id "milk". Adding 2 and then 1 gives one stack of
        // 3, and lookups through either instance see it; amounts of 0 and -3 add nothing.
        Item milk = NewItem("milk"), otherMilk = NewItem("milk"), butter = NewItem("butter");
        inv.Add(milk, 2);
        inv.Add(otherMilk);
        inv.Add(milk, 0);
        inv.Add(milk, -3);
        Assert.Single(inv.inventory);
        Assert.Equal(3, inv.GetAvailableCount(otherMilk));
        Assert.Contains("3 milk", game.Do("wait 0.1"));
        inv.Remove(milk, 3);
        Assert.Empty(inv.inventory);
        Assert.Equal(0, inv.GetAvailableCount(milk));
        Assert.Throws<Exception>(() => inv.Remove(butter));
    }

    [Fact]
    public void RequirementsWithZeroAmountAreMetAndShortStacksAreNot()
    {
        using var game = new Game();
        game.Do("click btnPlay");
        var inv = InventorySystem.instance;
        var milk = NewItem("milk");
        // An empty requirement list is met. A zero-amount requirement is met with no matching
        // stack. Three milk fails with 2 in stock and passes at 3.
        Assert.True(inv.Meets(new ItemRequirement[0]));
        var none = new ItemRequirement { item = milk, amount = 0 };
        Assert.True(none.IsMetBy(inv, out var stack));
        Assert.Null(stack);
        var three = new ItemRequirement { item = milk, amount = 3 };
        inv.Add(milk, 2);
        Assert.False(inv.Meets(new[] { none, three }));
        inv.Add(milk);
        Assert.True(inv.Meets(new[] { none, three }));
    }

    [Fact]
    public void HealthHealsOverTimeClampsAtMaxAndDamageClampsAtZero()
    {
        using var game = new Game();
        game.Do("click btnPlay");
        var health = Game.Find<PlayerHealthManager>();
        // Natural regeneration is zeroed so only Heal moves health. 100 minus 50 is 50. Healing 30
        // over 4 s gives about 65 at 2 s and 80 once the heal is done. Overhealing clamps to 100,
        // and overkill clamps to 0 and shows You died.
        health.naturalRegeneration = 0f;
        health.Damage(50f);
        health.Heal(30f, 4f);
        game.Do("wait 2");
        Assert.InRange(health.health, 64f, 66f);
        Assert.Contains("Health 65%", game.Screen);
        game.Do("wait 3");
        Assert.InRange(health.health, 79.5f, 80.5f);
        health.Heal(500f);
        Assert.Equal(100f, health.health);
        health.Damage(250f);
        Assert.Equal(0f, health.health);
        Assert.Contains("You died", game.Do("wait 0.1"));
    }
}
