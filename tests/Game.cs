/*
 * Holds the shared test helpers: they reset input and program state, load a level, feed scripted
 * lines to Program.Run, capture console output and find scene objects by name. Tests share this
 * static state, so the assembly attribute turns off parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
	public static void Play(int level, params string[] lines)
	{
		// Axis values left over from an earlier test would keep moving players, so they are
		// cleared first.
		Input.axes.Clear();
		Program.Start();
		Engine.Load(level);
		Run(lines);
	}

	public static void Run(params string[] lines)
	{
		foreach (string line in lines) {
			Program.Run(line);
		}
	}

	public static string Output(params string[] lines)
	{
		// Console output is redirected only while the lines run, so the returned text holds just
		// the sounds or messages they produced.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		Run(lines);
		Console.SetOut(console);
		return output.ToString();
	}

	public static GameObject Find(string name)
	{
		// Last picks the newest object with that name, such as the new Player0 after a reload.
		// LINQ's Last throws if no object matches.
		return Engine.objects.Last(go => go.name == name);
	}

	public static Relic[] Runes()
	{
		return Engine.objects.Select(go => go.GetComponent<Relic>()).Where(rune => rune != null).ToArray();
	}

	public static Vector3 Front(int player)
	{
		// The first BoxCollider found on the player or its children marks where its pickups and
		// punches reach.
		return Find("Player" + player).GetComponentInChildren<BoxCollider>().transform.position;
	}

	public static Relic Rune(RelicColor color, Vector3 position, int index = 0)
	{
		// Reuses an already spawned rune by index, recolouring and moving it. An index past the
		// current spawn count throws.
		Relic rune = Runes()[index];
		rune.relicColor = color;
		rune.transform.position = position;
		return rune;
	}
}
