/*
 * Simulates a Verlet chain in which each particle's velocity is its current minus its previous
 * position. VerletSystem owns the particles and constraints; each step it integrates every
 * particle, then relaxes every distance constraint ten times in alternating order. UpdateSpecial
 * also lifts the group out of the ground after each pass and applies gravity last. Constraints
 * need particles assigned through their own Init before any update.
 */
using UnityEngine;

public class VerletParticle
{
	public Vector3 m_CurrentPos = new Vector3();
	public Vector3 m_OldPos = new Vector3();
	
	public float m_Mass;
	public float m_Damping = 0.99f;
	public bool collisionLock;
	public Vector3 lockPosition;

	public void Update()
	{
		Vector3 velocity = m_CurrentPos - m_OldPos;
		velocity *= m_Damping;
		
		m_OldPos = m_CurrentPos;
		// Velocity is capped at 0.5 units per step; a step of 0.8 becomes 0.5 in the same
		// direction.
		if(velocity.magnitude > 0.5f)
		{
			velocity.Normalize();
			velocity *= 0.5f;
		}
		m_CurrentPos += velocity;
		// On first reaching y at or below zero, the ground point is stored in lockPosition and
		// kept while the particle stays down.
		if(m_CurrentPos.y <= 0)
		{
			if(!collisionLock)
			{
				lockPosition = m_CurrentPos;
				lockPosition.y = 0;
			}
			collisionLock = true;
		}
		else collisionLock = false;

		// Positions are clamped to y at most 50 and x within ±25.
		if(m_CurrentPos.y > 50)
		{
			m_CurrentPos.y = 50;
		}

		if(m_CurrentPos.x > 25)
		{
			m_CurrentPos.x = 25;
		}

		if(m_CurrentPos.x < -25)
		{
			m_CurrentPos.x = -25;
		}

	}
	
	public void AddForces()
	{
		// Gravity lowers the position by 0.6 × deltaTime, about 0.02 at 30 frames per second;
		// Verlet integration turns this into velocity on the next step.
		m_CurrentPos.y -= 0.02f * Time.deltaTime*30;
	}
}

public class VerletConstraint
{
	public VerletParticle m_ParticleA;
	public VerletParticle m_ParticleB;
	public float m_Length = 1.0f;
	
	public void Init(VerletParticle ParticleA, VerletParticle ParticleB, float length)
	{
		m_Length = length;
		m_ParticleA = ParticleA;
		m_ParticleB = ParticleB;
	}
	
	public void Update()
	{
		Vector3 delta = m_ParticleA.m_CurrentPos - m_ParticleB.m_CurrentPos;
		Vector3 diff = delta;
		diff.Normalize();
		
		float distance = delta.magnitude;
		
		float offset = m_Length - distance;
		Vector3 translate = diff * (offset);
		
		// Each particle moves by the other's share of the mass, so a heavier particle moves less;
		// with equal masses, distance 1.5 and length 1, each moves 0.25 toward the other.
		float aMagRatio = m_ParticleB.m_Mass / (m_ParticleA.m_Mass + m_ParticleB.m_Mass);
		float bMagRatio = m_ParticleA.m_Mass / (m_ParticleA.m_Mass + m_ParticleB.m_Mass);
		
		m_ParticleA.m_CurrentPos += translate*aMagRatio;
		m_ParticleB.m_CurrentPos -= translate*bMagRatio;
	}
}

public class VerletSystem
{
	public VerletParticle[] m_Particles;
	public VerletConstraint[] m_Constraints;
	
	private int NUM_VERLET_PARTICLES = 3;
	private int NUM_VERLET_CONSTRAINTS = 2;

	
	public void Init(float length, int numParticles, int numConstraints)
	{
		NUM_VERLET_PARTICLES = numParticles;
		NUM_VERLET_CONSTRAINTS = numConstraints;
		
		m_Particles = new VerletParticle[NUM_VERLET_PARTICLES];
		m_Constraints = new VerletConstraint[NUM_VERLET_CONSTRAINTS];
		
		for(int i = 0;i < NUM_VERLET_PARTICLES;++i)
		{
			m_Particles[i] = new VerletParticle();
			m_Particles[i].m_Mass = 1;
			m_Particles[i].m_CurrentPos = new Vector3(0, 0, 0);
			m_Particles[i].m_OldPos = new Vector3(0, 0, 0);
		}
		
		for(int i = 0;i < NUM_VERLET_CONSTRAINTS;++i)
		{
			m_Constraints[i] = new VerletConstraint();
		}
	}
	
	
	public void FudgeGroupParticleUpdate()
	{
		for(int i=0; i< NUM_VERLET_PARTICLES ;i++)
		{
			if(m_Particles[i].m_CurrentPos.y < 0 )
			{
				// A particle below ground raises every particle by its depth so the group keeps
				// its shape, then a locked particle snaps to its stored ground point.
				float d = 0 - m_Particles[i].m_CurrentPos.y;

				for(int j = 0 ; j < NUM_VERLET_PARTICLES ; j++)
				{
					m_Particles[j].m_CurrentPos.y += d;
				}

				if(m_Particles[i].collisionLock)
				{
					m_Particles[i].m_CurrentPos = m_Particles[i].lockPosition;
				}
			}
		}
	}


	public void Update()
	{
		for(int i = 0;i < NUM_VERLET_PARTICLES;++i)
		{
			m_Particles[i].Update();
		}
		
		for(int i = 0;i < 10;++i)
		{
			// Forward and backward passes alternate so the solve does not favour one end of the
			// chain.
			if(i%2 == 0)
			{
				for(int j = 0;j < NUM_VERLET_CONSTRAINTS;++j)
				{
					m_Constraints[j].Update();
				}
			}
			else
			{
				for(int j = NUM_VERLET_CONSTRAINTS-1;j >= 0;--j)
				{
					m_Constraints[j].Update();
				}
			}
		}
	}

	public void UpdateSpecial()
	{
		for(int i = 0;i < NUM_VERLET_PARTICLES;++i)
		{
			m_Particles[i].Update();
		}
		
		for(int i = 0;i < 10;++i)
		{
			if(i%2 == 0)
			{
				for(int j = 0;j < NUM_VERLET_CONSTRAINTS;++j)
				{
					m_Constraints[j].Update();
				}
			}
			else
			{
				for(int j = NUM_VERLET_CONSTRAINTS-1;j >= 0;--j)
				{
					m_Constraints[j].Update();
				}
			}
			FudgeGroupParticleUpdate();
		}
		
		for(int i = 0;i < NUM_VERLET_PARTICLES;++i)
		{
			m_Particles[i].AddForces();
		}
	}
}
