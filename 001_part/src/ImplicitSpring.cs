using UnityEngine;
public static class ImplicitSpring {
	/// <summary>
	/// Returns x with the sign of y; Mathf.Sign treats zero as positive.
	/// </summary>
	static float copysign(float x, float y) => Mathf.Sign(x) != Mathf.Sign(y) ? -x : x;
	/// <summary>
	/// Polynomial approximation of exp(-x) for x &gt;= 0; e.g. x = 1 gives 1/2.715 ≈ 0.368.
	/// </summary>
	static float fast_negexp(float x) => 1.0f / (1.0f + x + 0.48f * x * x + 0.235f * x * x * x);
	static float fast_atan(float x) {
		float ax = Mathf.Abs(x);
		float xabs = ax > 1.0f ? 1.0f / ax : ax;
		// Approximation on [0,1]; larger magnitudes use atan(x) = pi/2 - atan(1/x).
		float result = 0.7853982f * xabs - xabs * (xabs - 1.0f) * (0.2447f + 0.0663f * xabs);
		return copysign(ax > 1.0f ? 1.5707964f - result : result, x);
	}

	/// <param name="x">Signed distance from goal</param>
	/// <param name="v">Delta of <paramref name="x"/></param>
	/// <param name="x_goal">Target position</param>
	/// <param name="v_goal">Target velocity</param>
	/// <param name="damping">A measure of friction</param>
	/// <param name="dt">Target time delta</param>
	/// <returns></returns>
	public static ImplicitSpringBodyState critical_spring_damper_implicit(
		float x, float v, float x_goal, float v_goal, float damping, float dt)
	{
		// Shifts the goal by the velocity term so a moving target is tracked; damping of zero
		// divides by zero.
		float j0 = x_goal + damping * v_goal / (damping * damping / 4f);
		// Half-damping is the decay rate of the critically damped case.
		float y = damping / 2;
		float j1 = x - j0;
		float j2 = v + j1 * y;
		float eydt = fast_negexp(y * dt);

		x = eydt * (j1 + j2 * dt) + j0;
		v = eydt * (v - j2 * y * dt);
		return new ImplicitSpringBodyState { x = x, v = v };
	}

	/// <param name="x">Signed distance from goal</param>
	/// <param name="v">Delta of <paramref name="x"/></param>
	/// <param name="x_goal">Target position</param>
	/// <param name="damping">A measure of friction</param>
	/// <param name="dt">Target time delta</param>
	/// <returns></returns>
	public static ImplicitSpringBodyState simple_spring_damper_implicit(float x, float v, float x_goal, float damping, float dt) {
		float y = damping / 2;
		// Same critically damped solution with a static goal; damping controls how quickly x
		// settles.
		float j0 = x - x_goal;
		float j1 = v + j0 * y;
		float eydt = fast_negexp(y * dt);

		x = eydt * (j0 + j1 * dt) + x_goal;
		v = eydt * (v - j1 * y * dt);
		return new ImplicitSpringBodyState { x = x, v = v };
	}

	/// <param name="x">Signed distance from goal</param>
	/// <param name="v">Delta of <paramref name="x"/></param>
	/// <param name="targetV">Target velocity</param>
	/// <param name="damping">A measure of friction</param>
	/// <param name="dt">Target time delta</param>
	/// <returns></returns>
	public static ImplicitSpringBodyState decay_spring_damper_implicit(float x, float v, float targetV, float damping, float dt) {
		// Decays both x and v toward zero; targetV is not used.
		float y = damping / 2;
		float j0 = v + x * y;
		float eydt = fast_negexp(y * dt);

		x = eydt * (x + j0 * dt);
		v = eydt * (v - j0 * y * dt);

		return new ImplicitSpringBodyState { x = x, v = v };
	}

	/// <param name="x">Signed distance from goal</param>
	/// <param name="v">Delta of <paramref name="x"/></param>
	/// <param name="x_goal">Target position</param>
	/// <param name="v_goal">Target velocity</param>
	/// <param name="stiffness">A measure of restoring force</param>
	/// <param name="damping">A measure of friction</param>
	/// <param name="dt">Target time delta</param>
	/// <returns></returns>
	public static ImplicitSpringBodyState spring_damper_implicit(
		float x, float v, float x_goal, float v_goal, float stiffness, float damping, float dt, float eps = 1e-5f)
	{
		float g = x_goal;
		float gv = v_goal;
		float s = stiffness;
		float d = damping;

		// eps keeps the division finite when stiffness is zero.
		float j = g + d * gv / (s + eps);
		float hl = d / 2.0f;
		// The sign of s - d²/4 selects critical, under- or over-damped behaviour.
		float fy = s - (d * d / 4.0f);

		if (Mathf.Abs(fy) < eps)
		{
			float j0 = x - j;
			float j1 = v + j0 * hl;
			float eytdt = fast_negexp(hl * dt);

			x = j0 * eytdt + dt * j1 * eytdt + j;
			v = -hl * j0 * eytdt - hl * dt * j1 * eytdt + j1 * eytdt;
		}
		else if (fy > 0.0)
		{
			float y = Mathf.Sqrt(fy);
			float j0 = v + hl * (x - j);
			float j1 = x - j;
			// Amplitude of the oscillation; eps guards against a zero frequency.
			float j2 = Mathf.Sqrt(j0 * j0 / (y * y + eps) + j1 * j1);
			float j3 = fast_atan((v + (x - j) * hl) / (-(x - j) * y + eps));

			// Sign restored from the offset, since the square root drops it.
			j2 = (x - j > 0.0f) ? j2 : -j2;

			float eftdt = fast_negexp(hl * dt);
			x = j2 * eftdt * Mathf.Cos(y * dt + j3) + j;
			v = -hl * j2 * eftdt * Mathf.Cos(y * dt + j3) - y * j2 * eftdt * Mathf.Sin(y * dt + j3);
		}
		else if (fy < 0.0)
		{
			// Two real decay rates; with fy < 0 the square root argument is positive.
			float y0 = (d + Mathf.Sqrt(d * d - 4.0f * s)) / 2.0f;
			float y1 = (d - Mathf.Sqrt(d * d - 4.0f * s)) / 2.0f;
			float j1 = (j * y0 - x * y0 - v) / (y1 - y0);
			float j0 = x - j1 - j;
			float eyt0dt = fast_negexp(y0 * dt);
			float eyt1dt = fast_negexp(y1 * dt);

			x = j0 * eyt0dt + j1 * eyt1dt + j;
			v = -y0 * j0 * eyt0dt - y1 * j1 * eyt1dt;
		}

		return new ImplicitSpringBodyState { x = x, v = v };
	}
}
