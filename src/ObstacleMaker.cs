/*
 * Builds a stage's row of alternating lower and upper bars plus its goals, then answers where a
 * position lies along that row. GenerateObstacles must run first, because it stores the stage,
 * start position and bar array that the query methods read. CurrentIndex only moves forward, as
 * Seek passes bars whose x is less than the given position. The queries therefore assume positions
 * that grow along x. GameClear moves the ground back toward the position GenerateObstacles saved,
 * after that method may have lowered it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObstacleMaker : MonoBehaviour
{
	public int CurrentIndex { get; private set; }

	internal bool IsCatchable(Vector3 pos)
	{
		this.Seek(pos);
		// Past the last bar, nothing is catchable.
		if (this.CurrentIndex >= this.obstacles.Length)
		{
			return false;
		}
		// Bar 0 is deactivated when created. Once the position is more than 2 units from the start
		// along x, index 0 is permanently stepped over to bar 1.
		if (this.CurrentIndex == 0 && Mathf.Abs(pos.x - this.startPosition.x) > 2f)
		{
			this.CurrentIndex++;
		}
		// Odd indices are upper bars, whose catch points stay active. For example, index 3 returns
		// true and index 4 returns false.
		return this.CurrentIndex % 2 != 0;
	}

	internal bool IsLast(Vector3 pos)
	{
		this.Seek(pos);
		return this.CurrentIndex >= this.stage.BarCount;
	}

	private void Seek(Vector3 pos)
	{
		// The loop stops at BarCount, so CurrentIndex ends somewhere in 0..BarCount.
		while (this.CurrentIndex < this.stage.BarCount && pos.x > this.obstacles[this.CurrentIndex].transform.position.x)
		{
			this.CurrentIndex++;
		}
	}

	internal Obstacle GetNextObstacle(Vector3 position)
	{
		this.Seek(position);
		return this.obstacles[this.CurrentIndex];
	}

	public void GameClear()
	{
		base.StartCoroutine(this._MoveGoal());
	}

	private IEnumerator _MoveGoal()
	{
		// The move starts three quarters of the way from the ground's current position to its
		// saved one. Both ends keep the current x, so only y animates.
		Vector3 from = Vector3.Lerp(this.ground.transform.position, this.initialGoalPosition, 0.75f);
		Vector3 to = this.initialGoalPosition;
		from.x = this.ground.transform.position.x;
		to.x = this.ground.transform.position.x;
		float diff = (from - to).sqrMagnitude;
		// Skips the move when the start is already within about 0.32 units of the target, that is,
		// when the squared distance is under 0.1.
		if (diff < 0.1f)
		{
			yield break;
		}
		Rigidbody2D rig = this.ground.GetComponent<Rigidbody2D>();
		// Moves the ground through its Rigidbody2D each frame for 0.5 s rather than setting the
		// transform directly.
		yield return LerpUtil.Lerp(0.5f, delegate(float t)
		{
			rig.MovePosition(Vector3.Lerp(from, to, t));
		});
		yield break;
	}

	public void GenerateObstacles(StageData stage, Vector3 startPosition)
	{
		Color color = this.colors[UnityEngine.Random.Range(0, this.colors.Length)];
		this.stage = stage;
		this.startPosition = startPosition;
		this.initialGoalPosition = this.ground.transform.position;
		// Wide stages (IntervalX of 4 or more) drop the ground by 6 + IntervalX, for example by 10
		// when IntervalX is 4. _MoveGoal later brings it back.
		if (stage.IntervalX >= 4f)
		{
			this.ground.transform.position -= new Vector3(0f, 6f + stage.IntervalX);
		}
		this.obstacles = new Obstacle[stage.BarCount];
		// Bars sit spacing units apart in x. For example, IntervalX 2 gives a spacing of 7.5, so
		// bar 3 lands at 3 × 7.5 − 0.7 = 21.8 before its random offset.
		float spacing = stage.IntervalX + 5.5f;
		for (int i = 0; i < stage.BarCount; i++)
		{
			// Even bars sit near y −4 with their catch point hidden, and odd bars sit near y 5
			// with theirs kept.
			bool isUpper = i % 2 != 0;
			float y = (!isUpper) ? -4f : 5f;
			float offsetX = UnityEngine.Random.Range(-stage.RandomRangeX, stage.RandomRangeX);
			y += UnityEngine.Random.Range(-stage.RandomRangeY, stage.RandomRangeY);
			Vector3 position = new Vector3(i * spacing - 0.7f + offsetX, y);
			this.obstacles[i] = UnityEngine.Object.Instantiate<Obstacle>(this.obstaclePrefab, position, Quaternion.identity, base.transform);
			this.obstacles[i].GetComponent<SpriteRenderer>().color = color;
			if (!isUpper)
			{
				this.obstacles[i].CatchPoint.gameObject.SetActive(false);
			}
			if (i == 0)
			{
				this.obstacles[i].gameObject.SetActive(false);
			}
		}
		// The goal sits where bar BarCount would be, plus 3.3 and GoalDiffX, at y −1.
		Vector3 goalPosition = new Vector3(stage.BarCount * spacing + 3.3f + stage.GoalDiffX, -1f);
		Singletons.Instance.Goal = UnityEngine.Object.Instantiate<GameObject>(this.goalPrefab, goalPosition, Quaternion.identity).GetComponent<Goal>();
		// Stages 11, 21 and 31 also get an extra goal at a fixed spot, each with its own unlock
		// key. goalPosition is reused, so y stays −1 except on stage 21.
		if (stage.Id == 11)
		{
			goalPosition.x = -12.5f;
			AnotherGoal anotherGoal = UnityEngine.Object.Instantiate<AnotherGoal>(this.anotherGoalPrefab, goalPosition, Quaternion.identity);
			anotherGoal.UnlockKey = Skin.AnotherGoal11Key;
		}
		if (stage.Id == 21)
		{
			goalPosition.x = 4.7f;
			goalPosition.y = -14f;
			AnotherGoal anotherGoal = UnityEngine.Object.Instantiate<AnotherGoal>(this.anotherGoalPrefab, goalPosition, Quaternion.identity);
			anotherGoal.UnlockKey = Skin.AnotherGoal21Key;
		}
		if (stage.Id == 31)
		{
			goalPosition.x = 251f;
			AnotherGoal anotherGoal = UnityEngine.Object.Instantiate<AnotherGoal>(this.anotherGoalPrefab, goalPosition, Quaternion.identity);
			anotherGoal.UnlockKey = Skin.AnotherGoal31Key;
		}
		// Stage ids wrap over the coordinator's palette. For example, with Length 5, stage 7 uses
		// index 1.
		int index = (stage.Id - 1) % this.colorCoordinator.Length;
		this.colorCoordinator.SetColors(index, color);
	}

	public void CreateStar(ChallengeData challengeData)
	{
		// No star is spawned when IsStarOK is already set.
		if (challengeData.IsStarOK)
		{
			return;
		}
		UnityEngine.Object.Instantiate<Star>(this.starPrefab, challengeData.StarPosition, Quaternion.identity, base.transform);
	}

	[SerializeField]
	private Color[] colors;

	[SerializeField]
	private Obstacle obstaclePrefab;

	[SerializeField]
	private GameObject goalPrefab;

	[SerializeField]
	private AnotherGoal anotherGoalPrefab;

	[SerializeField]
	private GameObject ground;

	[SerializeField]
	private ColorCoordinator colorCoordinator;

	private StageData stage;

	private Vector3 startPosition;

	private Obstacle[] obstacles;

	private Vector3 initialGoalPosition;

	[SerializeField]
	private Star starPrefab;
}
